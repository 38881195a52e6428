/*
 * Draws a horizontal row of round bullets that shows progress through a fixed number of steps,
 * with one bullet in each equal-width grid column. The first StepIndex bullets are filled with
 * BulletActiveColor, and the rest are transparent with only an outline in that color. Changing any
 * of the four bindable properties calls UpdateUI, which checks the step values, clears every child
 * and column, and rebuilds the row through CreateContainer and CreateAndAddBullet.
 */
using Xamarin.Forms;

namespace Bill.Controls
{
    public class BulletPoints : Grid
    {
        public int StepsCount
        {
            get => (int)GetValue(StepsCountProperty);
            set => SetValue(StepsCountProperty, value);
        }

        public int StepIndex
        {
            get => (int)GetValue(StepIndexProperty);
            set => SetValue(StepIndexProperty, value);
        }

        public double BulletSize
        {
            get => (double)GetValue(BulletSizeProperty);
            set => SetValue(BulletSizeProperty, value);
        }

        public Color BulletActiveColor
        {
            get => (Color)GetValue(BulletActiveColorProperty);
            set => SetValue(BulletActiveColorProperty, value);
        }

        /// <summary>
        /// All four bindable properties share this change callback, so any change rebuilds the
        /// whole row instead of updating single bullets.
        /// </summary>
        private static void StepPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((BulletPoints)bindable).UpdateUI();
        }

        public BulletPoints()
        {
            // Builds the row from the default values, which gives four bullets with none filled;
            // this path skips the checks in UpdateUI.
            CreateContainer();

            HorizontalOptions = LayoutOptions.Center;
        }

        public static readonly BindableProperty StepsCountProperty = BindableProperty.Create(
            nameof(StepsCount),
            typeof(int),
            typeof(BulletPoints),
            4,
            BindingMode.OneWay,
            propertyChanged: StepPropertyChanged);

        public static readonly BindableProperty StepIndexProperty = BindableProperty.Create(
            nameof(StepIndex),
            typeof(int),
            typeof(BulletPoints),
            0,
            BindingMode.OneWay,
            propertyChanged: StepPropertyChanged);

        public static readonly BindableProperty BulletSizeProperty = BindableProperty.Create(
            nameof(StepIndex),
            typeof(double),
            typeof(BulletPoints),
            20.0,
            BindingMode.OneWay,
            propertyChanged: StepPropertyChanged);

        public static readonly BindableProperty BulletActiveColorProperty = BindableProperty.Create(
            nameof(StepIndex),
            typeof(Color),
            typeof(BulletPoints),
            Color.FromHex("#4B5369"),
            BindingMode.OneWay,
            propertyChanged: StepPropertyChanged);

        private void UpdateUI()
        {
            // Fewer than two steps is rejected before anything is cleared, so the old row stays on
            // screen when this throws.
            if (StepsCount < 2)
            {
                throw new System.InvalidOperationException($"Error WizardStepsControl: StepsCount:{StepsCount} should be greater than 2");
            }

            // StepIndex may equal StepsCount, which fills every bullet; a negative StepIndex also
            // passes and leaves every bullet empty.
            if (StepIndex > StepsCount)
            {
                throw new System.InvalidOperationException($"Error WizardStepsControl: inconsistency between StepIndex:{StepIndex} and StepsCount:{StepsCount}");
            }

            // Both children and columns must be cleared first, or CreateContainer would add a
            // second set of columns and bullets after the old ones.
            Children.Clear();
            ColumnDefinitions.Clear();

            CreateContainer();
        }

        private void CreateContainer()
        {
            for (var i = 0; i < StepsCount; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });
            }

            // Both loops use the same index. For StepsCount 4 and StepIndex 2, columns 0 and 1 get
            // filled bullets and columns 2 and 3 get outlined ones.
            int index = 0;
            while (index < StepIndex)
            {
                CreateAndAddBullet(true, index);
                index++;
            }

            while (index < StepsCount)
            {
                CreateAndAddBullet(false, index);
                index++;
            }
        }

        private void CreateAndAddBullet(bool isActive, int step)
        {
            // The button is used only as a drawn circle: InputTransparent lets touches pass
            // through, and a corner radius of half the size makes it round. A size of 20 gives
            // radius 10; a size of 25 is truncated to 12.
            var bullet = new Button
            {
                WidthRequest = BulletSize,
                HeightRequest = BulletSize,
                BackgroundColor = isActive ? BulletActiveColor : Color.Transparent,
                BorderColor = BulletActiveColor,
                BorderWidth = 1,
                CornerRadius = (int)(BulletSize / 2),
                InputTransparent = true,
            };

            Grid.SetColumn(bullet, step);
            Children.Add(bullet);
        }
    }
}
