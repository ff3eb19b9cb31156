/*
 * Heroine reaction state that adds nothing to UnitBaseAction.
 */
using UnityEngine;

namespace StatusMachines
{
    /// <summary>
    /// ヒロイン絵文字えー
    /// </summary>
    public class AhaAction : UnitBaseAction
    {
        public AhaAction() : base()
        {
        }
    }
}
