using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>PreviewForm4 with other numbers of controls.</summary>
    public class PreviewForm6 : PreviewForm4
    {
        /// <summary>
        /// Builds the filter preview dialog with six sliders, two check boxes, two colours, two
        /// lists and no text field.
        /// </summary>
        public PreviewForm6(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 6, 2, 2, 2, false)
        {
        }
    }
}
