/*
 * Drives a rider avatar model. After the shared setup it finds the wheels and the animator, and it
 * can carry animation state from one animator onto the model's own. CopyAnimatorValues snapshots
 * the parameters and the layer 0 state and raises delayCopyChanges. UpdateModelTransform runs on
 * each FixedUpdate and on enable: it applies the snapshot once the animator is initialized, then
 * clears the flag. It also sets the model's rotation from GetModelRotation on every call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar.Model;
using PeldaRia.AR;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Models
{
    public abstract class RiderModelView : BaseModelView
    {
        Transform wheelRear;
        Transform wheelFront;
        Animator animator;

        bool delayCopyChanges;
        AnimatorControllerParameter[] oldParameters;
        ParameterData[] oldAnimatorValues;
        AnimatorStateInfo clipInfo0;

        public override async Task Setup(UserAvatarSetup setup, CancellationToken ct = default)
        {
            await base.Setup(setup, ct);

            // Cancellation or destruction during the base setup stops here, before wheels or
            // animator are touched.
            if (ct.IsCancellationRequested || IsDestroyed())
                return;

            avatarSetup.GetWheels(ref wheelFront, ref wheelRear);

            // When an animator is already held, CopyAnimatorValues moves the field to the model's
            // current Animator and snapshots the held one, so its state carries over. Otherwise
            // the model's Animator is only looked up.
            if (animator != null)
                CopyAnimatorValues(animator);
            else
                InitAnimator();
        }

        void InitAnimator()
        {
            // Leaves animator unchanged when there is no model.
            if (model != null) { animator = model.GetComponent<Animator>(); }
        }

        public void CopyAnimatorValues(Animator animatorRef)
        {
            // This runs before the snapshot, so the field points at the model's own animator while
            // animatorRef keeps the source. Both may be the same object.
            InitAnimator();
            if (animatorRef == null) { return; }

            // The copy is deferred until UpdateModelTransform finds the target animator
            // initialized.
            delayCopyChanges = true;
            oldParameters = animatorRef.parameters;
            oldAnimatorValues = new ParameterData[oldParameters.Length];
            // Trigger parameters match no case and are not saved. Each slot fills only the field
            // for its parameter's type.
            for (var i = 0; i < oldParameters.Length; i++)
            {
                switch (oldParameters[i].type)
                {
                    case AnimatorControllerParameterType.Float:
                        oldAnimatorValues[i].FloatValue = animatorRef.GetFloat(oldParameters[i].nameHash);
                        break;
                    case AnimatorControllerParameterType.Int:
                        oldAnimatorValues[i].IntValue = animatorRef.GetInteger(oldParameters[i].nameHash);
                        break;
                    case AnimatorControllerParameterType.Bool:
                        oldAnimatorValues[i].BoolValue = animatorRef.GetBool(oldParameters[i].nameHash);
                        break;
                }
            }

            // Only layer 0's current state is recorded.
            clipInfo0 = animatorRef.GetCurrentAnimatorStateInfo(0);
        }

        void DelayedCopyAnimatorValues()
        {
            // Values are set by name hash, so they land on parameters of the same name in the
            // target controller.
            for (var i = 0; i < oldParameters.Length; i++)
            {
                switch (oldParameters[i].type)
                {
                    case AnimatorControllerParameterType.Float:
                        animator.SetFloat(oldParameters[i].nameHash, oldAnimatorValues[i].FloatValue);
                        break;
                    case AnimatorControllerParameterType.Int:
                        animator.SetInteger(oldParameters[i].nameHash, oldAnimatorValues[i].IntValue);
                        break;
                    case AnimatorControllerParameterType.Bool:
                        animator.SetBool(oldParameters[i].nameHash, oldAnimatorValues[i].BoolValue);
                        break;
                }
            }

            // The saved state is entered with a zero-length crossfade at the fractional part of
            // its normalized time, so 2.25 restarts at 0.25. This happens only if the target has
            // that state on layer 0.
            if (animator.HasState(0, clipInfo0.fullPathHash))
                animator.CrossFade(clipInfo0.fullPathHash, 0, 0, clipInfo0.normalizedTime % 1);

            // Clearing the flag makes the copy run once per snapshot.
            delayCopyChanges = false;
        }

        protected override GameObject GetModelSkeleton(string gender)
        {
            // Any gender other than "female", including null, gets the male prefab.
            return gender == "male" ? ARModelLoader.GetBikerMalePrefab() : (gender == "female" ? ARModelLoader.GetBikerFemalePrefab() : ARModelLoader.GetBikerMalePrefab());
        }

        protected override async Task SetupModelAsync(UserAvatarSetup setup, CancellationToken ct = default)
        {
            await base.SetupModelAsync(setup, ct);

            if (ct.IsCancellationRequested) { return; }
            // Unity's bool check also treats a destroyed animator as missing.
            if (!animator) { InitAnimator(); }
        }

        void FixedUpdate()
        {
            // Runs on the physics step, so the rotation and any pending copy follow that rate.
            if (model != null) { UpdateModelTransform(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (model != null) { UpdateModelTransform(); }
        }

        void UpdateModelTransform()
        {
            // The copy waits for isInitialized and is retried on later steps until the animator is
            // ready.
            if (delayCopyChanges && animator != null && animator.isInitialized) { DelayedCopyAnimatorValues(); }
            if (model != null) { model.transform.localRotation = GetModelRotation(); }
        }

        /// <summary>
        /// Holds one saved parameter; only the field matching that parameter's type is meaningful.
        /// </summary>
        protected struct ParameterData
        {
            public bool BoolValue;
            public int IntValue;
            public float FloatValue;
        }
    }
}
