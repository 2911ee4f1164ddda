using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>PreviewForm4 with other numbers of controls.</summary>
    public class PreviewForm5 : PreviewForm4
    {
        /// <summary>
        /// Builds the filter preview dialog with five sliders, two check boxes, two colours, two
        /// lists and no text field.
        /// </summary>
        public PreviewForm5(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 5, 2, 2, 2, false)
        {
        }
    }
}
