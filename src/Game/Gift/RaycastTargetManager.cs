/*
 * Empty MonoBehaviour in Game.Gift with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Gift {
    public class RaycastTargetManager : MonoBehaviour {
    }
}
