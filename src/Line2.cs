/*
 * Line2 holds a 2D segment from a to b and tests it against another segment. Intersect works out
 * whether the two segments cross within both their lengths. Intersection returns where the two
 * infinite lines meet, measured along the other line.
 */
using UnityEngine;
using DG.Tweening;
using System.Security.Cryptography;

public class Line2
{
    public soldano.Vect2 a;
    public soldano.Vect2 b;

    /// <summary>
    /// Prints each coordinate to three decimals, with a comma inside an endpoint and a semicolon
    /// between the endpoints, wrapped in braces.
    /// </summary>
    public override string ToString()
    {
        return "{" + "a.x:" + a.x.ToString("0.000") +
            ",a.y:" + a.y.ToString("0.000") +
            ";b.x:" + b.x.ToString("0.000") +
            ",b.y:" + b.y.ToString("0.000") +
            "}";
    }
    public bool Intersect(Line2 l)
    {
        // The local determinant is the 2x2 determinant of [[v1,v2],[v3,v4]]. It is used to solve a
        // + t(b-a) = l.a + u(l.b-l.a) by Cramer's rule.
        double determinant(double v1, double v2, double v3, double v4) 
        {
            return v1 * v4 - v2 * v3;
        }
        double denominator = determinant(b.x - a.x, l.a.x - l.b.x, b.y - a.y, l.a.y - l.b.y);
        // A near-zero denominator means the segments are parallel or collinear, and those count as
        // not crossing. For a=(0,0), b=(2,2), l=(0,2)-(2,0), the denominator is 8, t=4/8 and
        // u=4/8, so the result is true.
        if (denominator >= -0.000001 && denominator <= 0.000001)  //the line is parallel with other line
            return false;
        double t = determinant(l.a.x - a.x, l.a.x - l.b.x, l.a.y - a.y, l.a.y - l.b.y) / denominator;
        // t is the fraction along this segment and u the fraction along l. Both must lie in 0..1,
        // ends included.
        if (t > 1 || t < 0) 
            return false;
        double u = determinant(b.x - a.x, l.a.x - a.x, b.y - a.y, l.a.y - a.y) / denominator;
        if (u > 1 || u < 0) 
            return false;
        return true;
    }

    public soldano.Vect2 Intersection(Line2 l)
    {
        soldano.Vect2 result = soldano.Vect2.Infinity;
        // A/B is the fraction along l where this line is met. With the example segments above, A=4
        // and B=8, giving (0+2*0.5, 2-2*0.5) = (1,1).
        double A = (l.a.x - a.x) * (a.y - b.y) - (l.a.y - a.y) * (a.x - b.x);
        double B = (l.a.x - l.b.x) * (a.y - b.y) - (l.a.y - l.b.y) * (a.x - b.x);
        result.x = l.a.x + (l.b.x - l.a.x) * A / B;
        result.y = l.a.y + (l.b.y - l.a.y) * A / B;
        return result;
    }
    public Line2()
    {
    }
    public Line2(soldano.Vect2 a, soldano.Vect2 b)
    {
        this.a = a;
        this.b = b;
    }
}
