/*
 * Builds the filter preview dialog with three sliders, four check boxes, six colours, one list and
 * no text field.
 */
using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>PreviewForm4 with other numbers of controls.</summary>
    public class PreviewForm36 : PreviewForm4
    {
        public PreviewForm36(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 3, 4, 6, 1, false)
        {
        }
    }
}
