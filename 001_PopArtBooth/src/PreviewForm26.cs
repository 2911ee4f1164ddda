/*
 * Builds the filter preview dialog with two sliders, four check boxes, six colours, one list and
 * no text field.
 */
using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>PreviewForm4 with other numbers of controls.</summary>
    public class PreviewForm26 : PreviewForm4
    {
        public PreviewForm26(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 2, 4, 6, 1, false)
        {
        }
    }
}
