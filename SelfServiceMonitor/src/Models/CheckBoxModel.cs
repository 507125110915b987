/*
 * A button model that behaves as a checkbox, showing a marked or blank icon depending on Checked.
 * Any command assigned to it is wrapped, so each tap first toggles Checked, then runs the assigned
 * command if it can execute, and then completes the await.
 */
using System.Windows.Input;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Infrastructure;
using FreshMvvm;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelfServiceMonitor.Models
{
    public class CheckBoxModel : ButtonModel
    {
        private ImageSource _checkedImageSource;
        private ImageSource _unCheckedImageSource;
        private bool _checked;

        public bool Checked
        {
            get => _checked;
            set
            {
                // The icon is chosen before SetProperty, from the image sources as they are at
                // that moment; changing CheckedImageSource later does not update the shown icon
                // until Checked is set again.
                ImageSource = value ? _checkedImageSource : _unCheckedImageSource;
                SetProperty(ref _checked, value);
            }
        }

        public ImageSource CheckedImageSource
        {
            get => _checkedImageSource;
            set => SetProperty(ref _checkedImageSource, value);
        }

        public ImageSource UnCheckedImageSource
        {
            get => _unCheckedImageSource;
            set => SetProperty(ref _unCheckedImageSource, value);
        }

        public CheckBoxModel() : base(null)
        {
            CheckedImageSource =
                IconsFactory.CreateImageSource(IconsFactory.CheckboxMarked, AppColors.Instance.Icon);
            UnCheckedImageSource =
                IconsFactory.CreateImageSource(IconsFactory.CheckboxBlankOutline, AppColors.Instance.Icon);
            
            // This goes through the overridden setter, so this no-op becomes the inner command and
            // a tap still toggles.
            Command = new FreshAwaitCommand(obj =>
            {
                obj.SetResult(true);
            });
            // _checked starts false, so the blank icon shows until Checked is set.
            ImageSource = _checked ? _checkedImageSource : _unCheckedImageSource;
        }

        public override ICommand Command
        {
            get => base.Command;
            set
            {
                // Captures the assigned command; the getter returns the wrapper, not this command,
                // and a null value gives a command that only toggles.
                var old = value;
                var command = new FreshAwaitCommand(obj =>
                {
                    Toggle();
                    if (old != null && old.CanExecute(obj))
                    {
                        old.Execute(obj);
                    }
                    obj.SetResult(true);
                });
                base.Command = command;
            }
        }

        private void Toggle()
        {
            // Goes through the property, so a change notification is raised for Checked on a tap.
            Checked = !_checked;
        }
    }
}
