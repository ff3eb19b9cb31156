using System;
using Live2D.Cubism.Core;
using Live2D.Cubism.Framework.Raycasting;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Live2D.Cubism.Samples.Raycasting
{
    /// <summary>
    /// Displays where the raycast hits.
    /// </summary>
    [RequireComponent(typeof (CubismRaycaster))]
    public sealed class RaycastHitDisplay : MonoBehaviour
    {
        public Animator anim;

        public AnimController animController;

        /// <summary>
        /// Cubism model to display collider of.
        /// </summary>
        [SerializeField]
        public CubismModel Model;

        /// <summary>
        /// <see cref="CubismRaycaster"/> used for raycasting.
        /// </summary>
        private CubismRaycaster Raycaster { get; set; }

        /// <summary>
        /// Results buffer used to store raycast hits.
        /// </summary>
        private CubismRaycastHit[] Results { get; set; }

        /// <summary>
        /// Does the thing.
        /// </summary>
        private bool DoRaycast()
        {
            // Do ray cast.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            int hitCount = Raycaster.Raycast(ray, Results);

            if (hitCount == 0)
            {
                return false;
            }

            return true;
        }
        public bool IsPointAtCharacter() {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            int hitCount = Raycaster.Raycast(ray, Results);

            if (hitCount == 0) {
                return false;
            }
            return true;
        }
        public bool DoRaycastSwipe() {
            if (IsPointAtCharacter()) {
                return true;
            }

            return false;
        }
        public bool DoRaycastClick() {
            return DoRaycast();
        }
        private void PlayAnimationAngry() {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            int motion = anim.GetInteger("Motion");

            // if待機モーション SetInteger Motion=1003
            if (info.IsName("Base Layer.ch_f_003_001_idol_a") || info.IsName("Base Layer.ch_f_003_001_idol_b")) {
                if (!anim.IsInTransition(0) && motion == 0) {
                    anim.speed = 2.0f;
                    anim.SetInteger("Motion", 1003);
                    
                    int id = UnityEngine.Random.Range(0, 2);
                    if (id == 0) {
                        anim.SetInteger("Idol", 1001);
                    } else {
                        anim.SetInteger("Idol", 1002);
                    }
                }
            }
        }

        /// <summary>
        /// Called by Unity.
        /// </summary>
        private void Start()
        {
            anim = GetComponent<Animator>();
            animController = GetComponent<AnimController>();

            Model = GetComponent<CubismModel>();
            Raycaster = Model.GetComponent<CubismRaycaster>();

            //This body is a member to avoid GC.
            Results = new CubismRaycastHit[4];
        }

        /// <summary>
        /// Called by Unity.
        /// </summary>
        private void Update()
        {
        }
    }
}
