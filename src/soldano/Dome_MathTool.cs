/*
 * Holds a double-precision 2D point with three-decimal string output. The zero and Infinity
 * properties build a new instance on every access.
 */
using UnityEngine;

namespace soldano
{
    public class Math
    {
        
    }

    public class Vect2
    {
        public double x = 0;
        public double y = 0;

        public Vect2()
        {
        }

        public Vect2(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() //自定义输出值
        {
            return "{x:" + x.ToString("0.000") + ",y:" + y.ToString("0.000") + "}";
        }

        public static Vect2 zero { get { return new Vect2(0, 0); } }
        public static Vect2 Infinity { get { return new Vect2(double.PositiveInfinity, double.PositiveInfinity); } }

        public bool EqualX(Vect2 vector2x)
        {
            // Uses exact == on both coordinates, so values that differ only by float rounding
            // compare unequal.
            if (vector2x.x == this.x && vector2x.y == this.y)
                return true;
            else
                return false;
        }
    }

}
