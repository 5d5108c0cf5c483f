/*
 * Shows a workplace's manager slot and reports clicks on it. SetManager stores the manager and
 * redraws the slot. With a manager, the button sprite hides, the bonus icon shows that bonus
 * type's icon, and only the Spine animations whose skeleton has the manager's skin are shown
 * idling. With none, the button sprite returns and the icon and all animations hide. A click plays
 * a sound and passes the current manager, which may be null, to the handler given through
 * SetClickHandler.
 */
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library.View;
using Spine.Unity;
using System.Linq;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces.Managing
{
    public class ManagerView : MonoBehaviour
    {
        [SerializeField] private Tint2DButton _button;
        [SerializeField] private SkeletonAnimation[] _animations;
        [SerializeField] private SpriteRenderer _bonusIcon;
        [SerializeField] private ManagersViewSetup _managersViewSetup;

        private Manager _manager;
        private ClickHandler _onClick;

        private void Awake()
        {
            // Subscribed once in Awake. SetClickHandler must run before the first click, because
            // OnManagerClicked invokes _onClick with no null check.
            _button.OnClick += OnManagerClicked;
        }

        public void OnManagerClicked()
        {
            Mafia.Library.Common.Context.SoundPlayer.PlaySound("manager_click", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
            _onClick(_manager);
        }

        public void SetManager(Manager manager)
        {
            _manager = manager;
            UpdateView();
        }

        public void SetClickHandler(ClickHandler onClick)
        {
            _onClick = onClick;
        }

        private void UpdateView()
        {
            if (_manager != null)
            {
                _button.GetComponent<SpriteRenderer>().enabled = false;
                _bonusIcon.gameObject.SetActive(true);
                _bonusIcon.sprite = _managersViewSetup.GetBonusViewProperties(_manager.BonusType).BonusIcon;

                ManagerViewProperties viewProperties = _managersViewSetup.GetViewProperties(_manager.ViewType);

                foreach (SkeletonAnimation anim in _animations)
                {
                    // An animation is shown only if its skeleton data defines the manager's skin.
                    // Several skeletons can share one view, and each manager shows the one that
                    // has its skin.
                    if (anim.skeleton.Data.Skins.Any(skin => skin.Name.Equals(viewProperties.SkinName)))
                    {
                        anim.gameObject.SetActive(true);
                        // Clearing tracks stops the previous manager's animation. Setting slots to
                        // the setup pose after SetSkin resets attachments under the new skin, and
                        // Apply poses the skeleton at once before idle starts.
                        anim.AnimationState.ClearTracks();

                        string skinName = _managersViewSetup.GetViewProperties(_manager.ViewType).SkinName;
                        anim.skeleton.SetSkin(skinName);
                        anim.skeleton.SetSlotsToSetupPose();
                        anim.AnimationState.Apply(anim.skeleton);
                        anim.AnimationState.SetAnimation(0, "idle", true);
                    }
                    else
                        anim.gameObject.SetActive(false);
                }
            }
            else
            {
                _button.GetComponent<SpriteRenderer>().enabled = true;
                _bonusIcon.gameObject.SetActive(false);

                foreach (SkeletonAnimation anim in _animations)
                {
                    anim.gameObject.SetActive(false);
                }
            }
        }

        public ManagersViewSetup ManagersViewSetup
        {
            get { return _managersViewSetup; }
        }

        public delegate void ClickHandler(Manager manager);
    }
}
