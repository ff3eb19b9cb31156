/*
 * Heroine reaction state that adds nothing to UnitBaseAction.
 */
using UnityEngine;

namespace StatusMachines
{
    /// <summary>
    /// ヒロイン絵文字うふ
    /// </summary>
    public class JoyAction : UnitBaseAction
    {
        public JoyAction() : base()
        {
        }
    }
}
