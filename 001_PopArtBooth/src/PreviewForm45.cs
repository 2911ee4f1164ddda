using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>PreviewForm4 with other numbers of controls.</summary>
    public class PreviewForm45 : PreviewForm4
    {
        /// <summary>
        /// Builds the filter preview dialog with four sliders, three check boxes, five colours, one
        /// list and a text field.
        /// </summary>
        public PreviewForm45(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 4, 3, 5, 1, true)
        {
        }
    }
}
