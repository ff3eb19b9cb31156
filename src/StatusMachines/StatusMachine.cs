/*
 * The machine that the heroine reaction states (StatusAction) belong to. The game keeps a
 * reference to it (AnimController, StatusAction) but nothing drives it.
 */
namespace StatusMachines
{
    public class StatusMachine
    {
    }
}
