/*
 * Computes the ground distance in whole metres between two latitude/longitude points using
 * Hubeny's formula. The latitude and longitude differences are scaled by the meridian and
 * prime-vertical radii of curvature at the two points' mean latitude.
 */
using System;

public static class GeoUtil
{
	// Hubeny's distance in metres between two latitude/longitude points (degrees).
	// datum: 0 Bessel, 1 GRS80, 2 WGS84.
	public static int CalcDistHubery(double lat0, double lng0, double lat1, double lng1, int datum)
	{
		double a, e2, mnum;
		switch (datum)
		{
		case 0: a = 6377397.155; e2 = 0.00667436061028297; mnum = 6334832.10663254; break;
		case 1: a = 6378137.0; e2 = 0.00669438002301188; mnum = 6335439.32708317; break;
		// Any datum value other than 0 or 1 uses these WGS84 constants.
		default: a = 6378137.0; e2 = 0.00669437999019758; mnum = 6335439.32729246; break;
		}
		double rad = Math.PI / 180.0;
		double my = (lat0 + lat1) / 2.0 * rad;
		double dy = (lat0 - lat1) * rad;
		double dx = (lng0 - lng1) * rad;
		double sin = Math.Sin(my);
		double w = Math.Sqrt(1.0 - e2 * sin * sin);
		// mnum holds a(1−e²) ready-made, so m is the meridian radius a(1−e²)/W³.
		double m = mnum / (w * w * w);
		double n = a / w;
		double dym = dy * m;
		double dxncos = dx * n * Math.Cos(my);
		// Treats the scaled offsets as flat legs and combines them by Pythagoras.
		return (int)Math.Round(Math.Sqrt(dym * dym + dxncos * dxncos));
	}
}
