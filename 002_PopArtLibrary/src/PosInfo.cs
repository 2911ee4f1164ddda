/*
 * Holds an integer position X, Y and a float angle, all set together by the constructor.
 */
#region Using


#endregion

namespace PopArtLibrary
{
    public class PosInfo
    {
        public int X, Y;
        public float angle;

        public PosInfo(int X, int Y, float angle)
        {
            this.X = X; this.Y = Y; this.angle = angle;
        }
    }
}
