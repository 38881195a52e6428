/*
 * Grid that draws a wizard progress bar with one column per step, using different images for the
 * first, middle and last steps and for done, current and upcoming states. Each change of StepIndex
 * calls UpdateUI, which clears all children and columns and rebuilds them through
 * CreateStepIndincator. That helper appends a star-sized column and places an image, plus an
 * optional label, in it. The current step gets a wider column and a formatted step text; upcoming
 * steps show their number, and completed steps show only an image. Only StepIndex has a change
 * callback, so StepsCount must be set before StepIndex to take effect.
 */
using Bill.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WizardStepsControl : Grid
    {
        public static readonly BindableProperty StepsCountProperty = BindableProperty.Create(
            propertyName: "StepsCount",
            returnType: typeof(int),
            declaringType: typeof(WizardStepsControl),
            defaultValue: 5);

        /// <summary>
        /// The callback does not run for the default of -1, so the grid stays empty until StepIndex
        /// is set.
        /// </summary>
        public static readonly BindableProperty StepIndexProperty =
            BindableProperty.Create(
                propertyName: "StepIndex",
                returnType: typeof(int),
                declaringType: typeof(WizardStepsControl),
                defaultValue: -1,
                propertyChanged: StepPropertyChanged);

        public int StepsCount
        {
            get { return (int)GetValue(StepsCountProperty); }
            set { SetValue(StepsCountProperty, value); }
        }

        public int StepIndex
        {
            get { return (int)GetValue(StepIndexProperty); }
            set { SetValue(StepIndexProperty, value); }
        }

        public object LabelLastStep { get; private set; }

        public WizardStepsControl()
        {
            InitializeComponent();
        }

        private static void StepPropertyChanged(BindableObject bindable,
            object oldValue, object newValue)
        {
            (bindable as WizardStepsControl).UpdateUI();
        }

        private void UpdateUI()
        {
            if (StepsCount < 2)
            {
                // The first and last indicators are always drawn, so fewer than 2 steps cannot be
                // laid out.
                throw new InvalidOperationException($"Error WizardStepsControl: StepsCount:{StepsCount} should be greater than 2");
            }

            // Negative indexes are not rejected. With -1, step 1 is still drawn as active.
            if (StepIndex >= StepsCount)
            {
                throw new InvalidOperationException($"Error WizardStepsControl: inconsistency between StepIndex:{StepIndex} and StepsCount:{StepsCount}");
            }

            string stepContent = TextResources.PaiementMobile_IndexProcessus_Etape;

            Children.Clear();
            ColumnDefinitions.Clear();

            // With StepsCount 5 and StepIndex 2, the result is: step 1 valide (62), step 2
            // milieu_valide (82), step 3 milieu_actif (214, formatted with 3), step 4 suivante
            // labelled "4", and step 5 derniere_suivante labelled "5".
            if (StepIndex > 0)
            {
                this.CreateStepIndincator("wizard_etape1_valide", 62, nesting: false);
            }
            else
            {
                this.CreateStepIndincator(imageSource: "wizard_etape1_actif", relativeStarSize: 194, labelText: string.Format(stepContent, 1), false);
            }

            for (var index = 1; index < StepsCount - 1; index++)
            {
                // A default ColumnDefinition is 1* with no child. Beside star sizes of 62 to 215,
                // it is a thin gap before each following indicator.
                ColumnDefinitions.Add(new ColumnDefinition());

                if (StepIndex < index)
                {
                    this.CreateStepIndincator("wizard_etape_suivante", 82, labelText: (index + 1).ToString());
                }
                else if (StepIndex == index)
                {
                    this.CreateStepIndincator("wizard_etape_milieu_actif", 214, labelText: string.Format(stepContent, StepIndex + 1));
                }
                else
                {
                    this.CreateStepIndincator("wizard_etape_milieu_valide", 82);
                }
            }

            // Last columns
            ColumnDefinitions.Add(new ColumnDefinition());
            if (StepIndex < StepsCount - 1)
            {
                this.CreateStepIndincator("wizard_derniere_etape_suivante", 83, labelText: StepsCount.ToString());
            }
            else
            {
                this.CreateStepIndincator("wizard_derniere_etape_actif", 215, labelText: string.Format(stepContent, StepsCount));
            }
        }

        private void CreateStepIndincator(string imageSource, double relativeStarSize, string labelText = null, bool nesting = true)
        {
            // A -6 left margin pulls each indicator over the previous one. The first indicator
            // passes nesting false so it is not shifted.
            var marginNesting = nesting ? -6 : 0;

            // Indicator
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(relativeStarSize, GridUnitType.Star) });
                var indicator = new Image
                {
                    Source = imageSource,
                    Margin = new Thickness(marginNesting, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                };
                Children.Add(indicator);
                // The column just added is the last one, so its index is Count - 1. The label
                // below uses the same column, stacked over the image.
                Grid.SetColumn(indicator, ColumnDefinitions.Count - 1);
            }

            // Label Id
            if (!string.IsNullOrEmpty(labelText))
            {
                var label = new Label
                {
                    Text = labelText,
                    Margin = new Thickness(marginNesting, 0, 0, 0)
                };
                Children.Add(label);
                Grid.SetColumn(label, ColumnDefinitions.Count - 1);
            }
        }
    }
}
