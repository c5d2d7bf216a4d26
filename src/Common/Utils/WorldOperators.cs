/*
 * Static geometry helpers for the XZ ground plane. Contains tests a point against a transformed
 * rectangle, split into two triangles, using signo_area's orientation sign. plane returns a signed
 * distance from a point to the plane through three corners.
 */
using UnityEngine;

public static class WorldOperators
{
    private static RaycastHit info;

    /// <summary>
    /// This is twice the signed area of triangle P0,P1,P2, and zero counts as positive: for
    /// (0,0),(1,0),(0,1) the sum is 1, giving 1.
    /// </summary>
    public static int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
    {
        float valor;

        valor = (1 * P1.x * P2.y)
            + (1 * P2.x * P0.y)
            + (1 * P0.x * P1.y)
            - (1 * P1.x * P0.y)
            - (1 * P0.x * P2.y)
            - (1 * P2.x * P1.y);

        if (valor >= 0) return 1;
        else return -1;
    }
    /// <summary>
    /// Checks if "v" is inside the perimeter
    /// </summary>
    /// <returns></returns>
    public static bool Contains(Vector3 v, out float distance, Transform transf, float d_x, float d_y)
    {
        distance = 0f;
        
        Vector3 NW;
        Vector3 NE;
        Vector3 SW;
        Vector3 SE;

        bool iscontained = false;

       

        // Corners sit at local y 0 with half extents d_x and d_y; only their x and z are used
        // below, so height is ignored.
        NE = transf.TransformPoint(new Vector3(
          d_x, 0, -d_y));
        NW = transf.TransformPoint(new Vector3(
          d_x, 0, d_y));
        SE = transf.TransformPoint(new Vector3(
        -d_x, 0, -d_y));
        SW = transf.TransformPoint(new Vector3(
        -d_x, 0, d_y));


		// A point is inside triangle SW,SE,NW when all three edge signs agree, summing to 3 or -3:
		// with an identity transform, d_x = d_y = 1 and v at the origin, the signs are 1, 1 (zero
		// on the diagonal) and 1, so 3.
		int area_ret = WorldOperators.signo_area(new Vector2(
			v.x,
			v.z),
			new Vector2(
				SW.x,
				SW.z), 
			new Vector2(
			SE.x,
			SE.z));
		area_ret += WorldOperators.signo_area(new Vector2(
			v.x,
			v.z),
			new Vector2(
				SE.x,
				SE.z), 
			new Vector2(
			NW.x,
			NW.z));
		area_ret += WorldOperators.signo_area(new Vector2(
			v.x,
			v.z),
			new Vector2(
				NW.x,
				NW.z), 
			new Vector2(
			SW.x,
			SW.z));

        if (area_ret == 3 || area_ret == -3)
        {
            iscontained = true;
        }
        else
        {
			// The other half of the rectangle, triangle SE,NE,NW, is tried only when the first
			// triangle fails.
			area_ret = WorldOperators.signo_area(new Vector2(
				v.x,
				v.z),
				new Vector2(
					SE.x,
					SE.z), 
				new Vector2(
				NE.x,
				NE.z));
			area_ret += WorldOperators.signo_area(new Vector2(
				v.x,
				v.z),
				new Vector2(
					NE.x,
					NE.z), 
				new Vector2(
				NW.x,
				NW.z));
			area_ret += WorldOperators.signo_area(new Vector2(
				v.x,
				v.z),
				new Vector2(
					NW.x,
					NW.z), 
				new Vector2(
				SE.x,
				SE.z));
			if (area_ret == 3 || area_ret == -3)
            {
                iscontained = true;
            }
        }

        return iscontained;
    }

    /// <summary>
    /// Normal plane from 4 verteces
    /// </summary>
    /// <param name="point"></param>
    /// <param name="NE"></param>
    /// <param name="NW"></param>
    /// <param name="SE"></param>
    /// <param name="SW"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static float plane(Vector3 point, Vector3 NE, Vector3 NW, Vector3 SE, Vector3 SW, float height)
    {
        Vector3 P0 = new Vector3(NE.x, NE.y - (height / 2), NE.z);
        Vector3 P1 = new Vector3(NW.x, NW.y - (height / 2), NW.z);
        Vector3 P2 = new Vector3(SE.x, SE.y - (height / 2), SE.z);
        Vector3 P3 = new Vector3(SW.x, SW.y - (height / 2), SW.z);

        // Only NE, NW and SE shape the result; the half-height shift moves every corner equally,
        // so the edge directions are unchanged.
        Vector3 y = NW - NE;
        Vector3 x = SE - NE;

        y.Normalize();
        x.Normalize();

        //Perpendicular
        Vector3 _perpen = new Vector3(y.y * x.z - y.z * x.y, y.z * x.x - y.x * x.z, y.x * x.y - y.y * x.x);
        _perpen.Normalize();

        // With a unit normal, this is the signed distance to the plane through the lowered NE
        // corner, positive when point lies opposite the normal.
        float d = Vector3.Dot(_perpen, P0 - point);

        return d / _perpen.magnitude;
    }

    public static Vector3 Vector20 = new Vector3(0, 20, 0);
}
