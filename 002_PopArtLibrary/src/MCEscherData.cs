/*
 * Holds the outline of one tessellating Escher-style tile: up to two edge polylines, eye positions
 * and an eye size. ClearPoints gives straight placeholder edges, and ResetPoints loads detailed
 * edges drawn in each type's own units, then scales them to a 100-unit edge. Open and Save move
 * the same fields through a FilterIO token stream in the same order, so a saved string can be read
 * back at a given position.
 */
using System;
using System.Drawing;
using FotoviewLibrary;
using System.Globalization;

namespace PopArtLibrary
{
    public class MCEscherData
    {
        /// <summary>
        /// Selects the branch taken in ClearPoints and ResetPoints; a type with no branch leaves
        /// the points, eyes and size as they were.
        /// </summary>
        public EscherType type;

        /// <summary>
        /// In every branch the last point of p1 equals the first point of p2, so together they form
        /// one path between the edge endpoints. p2 is null for StrongMen.
        /// </summary>
        public PointF[] p1;
        public PointF[] p2;

        public PointF eye1;
        /// <summary>
        /// ClearPoints and ResetPoints leave eye2 unassigned for Pegasus, Swans and Birds, so it
        /// keeps its earlier value, (0,0) on a fresh object.
        /// </summary>
        public PointF eye2;
        public float eyeSize;

        public MCEscherData(EscherType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Each edge becomes a single straight segment on a reference edge of length 100, so no
        /// scaling step is needed here.
        /// </summary>
        public void ClearPoints()
        {
            //简略轮廓
            float shortEdge = 100;
            if(type == EscherType.Fish)
            {
                // p1 runs down the left side from (0,100) to the origin, and p2 continues along
                // the top to (100,0).
                p1 = new PointF[]{new PointF(0,shortEdge),new PointF(0,0)};
                p2 = new PointF[]{new PointF(0,0),new PointF(shortEdge,0)};
                eye1 = new PointF(25,25);
                eye2 = new PointF(75,25);
                eyeSize = 15;
            }
            else if(type == EscherType.Pegasus)
            {
                p1 = new PointF[]{new PointF(0,shortEdge),new PointF(0,0)};
                p2 = new PointF[]{new PointF(0,0),new PointF(shortEdge,0)};
                eye1 = new PointF(25,25);
                eyeSize = 8;
            }
            else if(type == EscherType.Horsemen)
            {
                // The edges form a slanted path (0,65) to (100,0), then drop straight down to
                // (100,65).
                p1 = new PointF[]{new PointF(0,65),new PointF(shortEdge,0)};
                p2 = new PointF[]{new PointF(shortEdge,0),new PointF(shortEdge,65)};
                eye1 = new PointF(30,60);
                eye2 = new PointF(90,20);
                eyeSize = 5;
            }
            else if(type == EscherType.Swans)
            {
                p1 = new PointF[]{new PointF(0,(float)shortEdge/2),new PointF(shortEdge,0)};
                p2 = new PointF[]{new PointF(shortEdge,0),new PointF(shortEdge,(float)shortEdge/2)};
                eye1 = new PointF(90,15);
                eyeSize = 7;
            }
            else if(type == EscherType.StrongMen)
            {
                p1 = new PointF[]{new PointF(0,shortEdge),new PointF(shortEdge,0)};
                // StrongMen uses a single diagonal edge; the null p2 is kept by Open and skipped
                // by the scaling in ResetPoints.
                p2 = null;
                eye1 = new PointF(90,25);
                eye2 = new PointF(110,25);
                eyeSize = 10;
            }
            else if(type == EscherType.FlyingFish)
            {
                p1 = new PointF[]{new PointF(0,0),new PointF(shortEdge,0)};
                // The end point (50, 86.6) is the apex of an equilateral triangle with side 100,
                // since sqrt(3)*100/2 is about 86.6.
                p2 = new PointF[]{new PointF(shortEdge,0),new PointF(shortEdge / 2,(float)(Math.Sqrt(3)*shortEdge / 2))};
                eye1 = new PointF(35,15);
                eye2 = new PointF(65,15);
                eyeSize = 18;
            }
            else if(type == EscherType.Birds)
            {
                p1 = new PointF[]{new PointF(0,0),new PointF(shortEdge,0)};
                p2 = new PointF[]{new PointF(shortEdge,0),new PointF(shortEdge / 2,(float)(Math.Sqrt(3)*shortEdge / 2))};
                eye1 = new PointF(50,15);
                eyeSize = 10;
            }
        }

        /// <summary>
        /// Each branch sets shortEdge to the edge length in its own drawing units, and the common
        /// step at the end multiplies all coordinates and eyeSize by 100/shortEdge.
        /// </summary>
        public void ResetPoints()
        {
            float shortEdge = 100;
            if(type == EscherType.Fish)
            {
                // Fish edges run from (0,96) to (0,0) and on to (96,0); after scaling by 100/96
                // they end at (0,100) and (100,0), matching ClearPoints.
                shortEdge = 96;
                p1 = new PointF[]{new PointF(0,shortEdge),new PointF(-18,94),new PointF(-11,79),new PointF(-9,65),
                    new PointF(30,65),new PointF(-5,36),new PointF(0,15),new PointF(9,30),new PointF(19,40),new PointF(30,44),
                    new PointF(30,38),new PointF(39,22),new PointF(36,19),new PointF(25,25),new PointF(0,0)};
                p2 = new PointF[]{new PointF(0,0),new PointF(25,-25),new PointF(58,-6),
                    new PointF(69,3),new PointF(75,11),new PointF(78,17),new PointF(80,28),new PointF(88,20),
                    new PointF(92,14),new PointF(95,7),new PointF(shortEdge,0)};
                eye1 = new PointF(26,-10);
                eye2 = new PointF(26,10);
                eyeSize = 15;
            }
            else if(type == EscherType.Pegasus)
            {
                shortEdge = 87;
                p1 = new PointF[]{new PointF(0,shortEdge),new PointF(-10,77),new PointF(-5,58),new PointF(15,49),
                    new PointF(10,42),new PointF(1,38),new PointF(-5,38),new PointF(-6,40),new PointF(2,46),
                    new PointF(-6,52),new PointF(-15,41),new PointF(-8,30),new PointF(6,30),new PointF(6,25),
                    new PointF(10,16),new PointF(26,-3),new PointF(11,-3),new PointF(0,0)};
                p2 = new PointF[]{new PointF(0,0),new PointF(5,-8),new PointF(-1,-12),new PointF(2,-22),
                    new PointF(9,-22),new PointF(24,-28),new PointF(28,-32),new PointF(30,-27),new PointF(38,-25),
                    new PointF(53,-25),new PointF(53,-15),new PointF(59,-8),new PointF(59,-3),new PointF(42,13),
                    new PointF(38,21),new PointF(38,26),new PointF(54,30),new PointF(54,19),new PointF(shortEdge,0)};
                eye1 = new PointF(22,-20);
                eyeSize = 6;
            }
            else if(type == EscherType.Horsemen)
            {
                shortEdge = 220;
                // The points are drawn against a baseline 37 units above their final place; the
                // two loops below shift them down, so (193,-37) becomes (193,0) and (0,100)
                // becomes (0,137).
                float offsetY = 37;
                p1 = new PointF[]{new PointF(0,100),new PointF(-1,89),new PointF(-7,79),new PointF(-9,37),
                    new PointF(8,27),new PointF(15,20),new PointF(45,20),new PointF(74,30),new PointF(100,61),
                    new PointF(103,88),new PointF(112,100),new PointF(139,100),new PointF(121,75),new PointF(116,66),
                    new PointF(112,48),new PointF(124,31),new PointF(134,31),new PointF(137,34),new PointF(137,41),
                    new PointF(124,52),new PointF(126,58),new PointF(141,73),new PointF(151,57),new PointF(151,33),
                    new PointF(156,28),new PointF(156,16),new PointF(152,12),new PointF(129,12),new PointF(134,4),
                    new PointF(138,-21),new PointF(142,-40),new PointF(145,-46),new PointF(154,-55),new PointF(162,-59),
                    new PointF(170,-59),new PointF(173,-46),new PointF(173,-35),new PointF(183,-offsetY),new PointF(193,-offsetY)};
                p2 = new PointF[]{new PointF(193,-offsetY),new PointF(178,-24),new PointF(171,-7),new PointF(178,10),
                    new PointF(193,23),new PointF(186,32),new PointF(191,42),new PointF(191,52),new PointF(178,78),
                    new PointF(178,85),new PointF(188,100),new PointF(shortEdge,100)};
                for(int i = 0;i < p1.Length;i ++)
                    p1[i].Y += offsetY;
                for(int i = 0;i < p2.Length;i ++)
                    p2[i].Y += offsetY;
                // The eyes get the same offsetY shift by hand because they are not in the arrays
                // the loops touch.
                eye1 = new PointF(4,56 + offsetY);
                eye2 = new PointF(148,-16 + offsetY);
                eyeSize = 10;
            }
            else if(type == EscherType.Swans)
            {
                // After scaling by 100/395 the end point (395,200) becomes about (100, 50.6), near
                // ClearPoints' (100,50).
                shortEdge = 395;
                p1 = new PointF[]{new PointF(0,200),new PointF(34,166),new PointF(104,129),new PointF(158,126),
                    new PointF(193,208),new PointF(248,192),new PointF(335,186),new PointF(230,78),new PointF(303,8),
                    new PointF(352,0)};
                p2 = new PointF[]{new PointF(352,0),new PointF(374,28),new PointF(430,60),new PointF(390,66),
                    new PointF(290,66),new PointF(272,80),new PointF(shortEdge-15,170),new PointF(shortEdge,200)};
                eye1 = new PointF(330,30);
                eyeSize = 28;
            }
            else if(type == EscherType.StrongMen)
            {
                // Scaling by 100/55 maps (0,55) and (55,0) to (0,100) and (100,0), the same
                // diagonal as ClearPoints.
                shortEdge = 55;
                p1 = new PointF[]{new PointF(0,shortEdge),new PointF(-11,23),new PointF(11,14),new PointF(3,27),
                    new PointF(8,41),new PointF(29,32),new PointF(39,32),new PointF(45,38),new PointF(47,38),new PointF(47,25),
                    new PointF(45,23),new PointF(31,23),new PointF(36,18),new PointF(38.5f,14),new PointF(42,5),new PointF(shortEdge,0)};
                p2 = null;
                eye1 = new PointF(50,13);
                eye2 = new PointF(60,13);
                eyeSize = 6;
            }
            else if(type == EscherType.FlyingFish)
            {
                shortEdge = 190;
                p1 = new PointF[]{new PointF(0,0),new PointF(35,-17),new PointF(57,-23),new PointF(78,-25),new PointF(78,1.3f),
                    new PointF(82,16.5f),new PointF(99,36.7f),new PointF(119.1f,20.3f),new PointF(128,1.3f),new PointF(129,-27),
                    new PointF(150.7f,-22.8f),new PointF(171,-14f),new PointF(shortEdge,0)};
                // The last point is derived from shortEdge, (95, 164.5), so it scales exactly to
                // the triangle apex (50, 86.6).
                p2 = new PointF[]{new PointF(shortEdge,0),new PointF(147,26),new PointF(119,65),new PointF(159,103),
                    new PointF(150,122),new PointF(134,139),new PointF(95,164.5f),new PointF(shortEdge / 2,(float)(Math.Sqrt(3)*shortEdge / 2))};
                eye1 = new PointF(46,79);
                eye2 = new PointF(57,97);
                eyeSize = 18;
            }
            else if(type == EscherType.Birds)
            {
                shortEdge = 140;
                p1 = new PointF[]{new PointF(0,0),new PointF(20,-11),new PointF(36,-17),new PointF(58,-19),new PointF(61,4f),
                    new PointF(67,17f),new PointF(74,25f),new PointF(84,19f),new PointF(92,11f),new PointF(98,-3),
                    new PointF(98,-19),new PointF(108,-18),new PointF(131,-9),new PointF(shortEdge,0)};
                p2 = new PointF[]{new PointF(shortEdge,0),new PointF(126,3),new PointF(115,10),new PointF(105,20),
                    new PointF(90,48),new PointF(120,74),new PointF(113,91),new PointF(105,103),
                    new PointF(94,113),new PointF(83,118),new PointF(shortEdge / 2,(float)(Math.Sqrt(3)*shortEdge / 2))};
                eye1 = new PointF(117,-6);
                eyeSize = 10;
            }
            //计算比率，shortEdge ------> 100
            //得到所有点
            float ratio = 100 / shortEdge;
            // The null checks cover StrongMen's p2 and arrays never set for a type with no branch.
            if(p1 != null)
                for(int i = 0;i < p1.Length;i ++)
                    p1[i] = new PointF(p1[i].X*ratio,p1[i].Y*ratio);
            if(p2 != null)
                for(int i = 0;i < p2.Length;i ++)
                    p2[i] = new PointF(p2[i].X*ratio,p2[i].Y*ratio);
            eye1 = new PointF(eye1.X*ratio,eye1.Y*ratio);
            // eye2 is scaled even for types whose branch did not set it, so the value it already
            // held is multiplied by the ratio.
            eye2 = new PointF(eye2.X*ratio,eye2.Y*ratio);
            eyeSize *= ratio;
        }

        /// <summary>
        /// index is the position of the first token to read, and the return value is the position
        /// after the last one consumed. That lets a caller read further data from the same split.
        /// Layout: n1, n1 points, n2, n2 points, eye1, eye2, eyeSize. With n1 = 2 and n2 = 3,
        /// reading from 0 consumes 10 tokens and returns 10.
        /// </summary>
        public int Open(FilterIO filterIO,string file,int index)
        {
            int iter = index;
            String[] elements = filterIO.Split(file);
            //没有相关文本
            if(elements.Length == 0 || iter > elements.Length - 1)
                return iter;
            try
            {
                //n是数量
                int n1 = Int32.Parse(elements[iter++]);
                // Points are read only when the array already exists, so which arrays get filled
                // depends on what was set before the call.
                if(p1 != null)
                {
                    p1 = new PointF[n1];
                    for(int i = 0;i < n1;i ++)
                        p1[i] = filterIO.StringToPointF(elements[iter++]);
                }
                int n2 = Int32.Parse(elements[iter++]);
                if(p2 != null)
                {
                    p2 = new PointF[n2];
                    for(int i = 0;i < n2;i ++)
                        p2[i] = filterIO.StringToPointF(elements[iter++]);
                }
                eye1 = filterIO.StringToPointF(elements[iter++]);
                eye2 = filterIO.StringToPointF(elements[iter++]);
                // InvariantInfo makes the size parse with a '.' decimal point whatever the current
                // culture.
                eyeSize = Single.Parse(elements[iter ++],NumberFormatInfo.InvariantInfo);
                return iter;
            }
            catch(Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            // After a parse or range error the fields may be partly updated, and returning
            // elements.Length puts the caller past all the data.
            return elements.Length;
        }

        /// <summary>
        /// Writes the same fields, in the order Open reads them, each preceded by the separator so
        /// the result can be appended to other saved text. The type is not written.
        /// </summary>
        public String Save(FilterIO filterIO)
        {
            try
            {
                String str = "";
                //格式：n(数量)   n组点坐标  m  m组点坐标    eye1 x y  eye2 x y  eyeSize
                str += filterIO.SEPERATOR + filterIO.SavePointFArray(p1,2);
                str += filterIO.SEPERATOR + filterIO.SavePointFArray(p2,2);
                str += filterIO.SEPERATOR + filterIO.SavePointF(eye1,2);
                str += filterIO.SEPERATOR + filterIO.SavePointF(eye2,2);
                str += filterIO.SEPERATOR + filterIO.SaveFloat1(eyeSize,2);

                return str;
            }
            catch(Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            // On any exception the error is reported and an empty string is returned, so nothing
            // is appended for this object.
            return "";
        }
    }
}
