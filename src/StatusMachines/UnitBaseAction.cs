/*
 * Base for heroine reaction states, caching the AnimController found on GO when awakened.
 */
using UnityEngine;

namespace StatusMachines
{
    public class UnitBaseAction : StatusAction
    {
        public AnimController animController;

        public UnitBaseAction() : base()
        {
        }

        public override void OnAwake()
        {
            base.OnAwake();

            animController = GO.GetComponent<AnimController>();
        }
    }
}
