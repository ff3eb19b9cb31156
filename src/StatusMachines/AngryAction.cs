/*
 * Heroine reaction state that adds nothing to UnitBaseAction.
 */
using UnityEngine;

namespace StatusMachines
{
    /// <summary>
    /// ヒロイン絵文字起こり中
    /// </summary>
    public class AngryAction : UnitBaseAction
    {
        public AngryAction() : base()
        {
        }
    }
}
