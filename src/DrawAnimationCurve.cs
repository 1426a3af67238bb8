using UnityEngine;

public class DrawAnimationCurve  {	

public static string Draw(AnimationCurve SourceCurve, Texture2D EmptyTexture, Texture2D TargetTexture, float XFrom, float XTo, float YFrom, float YTo)
{

	//find max value for CurveValue:
	float YMaximum = 0f;
	float XMax = 0f;

 	//Clear Texture
     for (var i = 0; i < EmptyTexture.width; i++) {
         for (var j = 0; j < EmptyTexture.height; j++) {
             				
			Color color = EmptyTexture.GetPixel(i,j);
	
			TargetTexture.SetPixel(i, j, color);

        }	
    }

 	float XDifference = XTo - XFrom;
	float YDifference = YTo - YFrom;

	 for (var i = 0; i < EmptyTexture.width; i++) {

		 // Maps the pixel column to the curve's x range; with XFrom 0, XTo 8000 and 256 wide,
		 // column 128 samples x = 4000.
		 float Xcalc = XFrom + i*(XDifference/EmptyTexture.width);
		 float CurveValue = SourceCurve.Evaluate(Xcalc);

		 // Equals height * CurveValue / YDifference, so the plot is scaled from zero, not from YFrom; a
		 // value of zero gives row 0.
		 float ycalc = EmptyTexture.height/(YDifference/CurveValue);
		 
		 TargetTexture.SetPixel(i, (int)ycalc, Color.green);

		 if (CurveValue > YMaximum)
		 {
		 	YMaximum = CurveValue;
		 	XMax = Xcalc;
			
		 }
	 }


	// Apply uploads all the SetPixel changes at once; without it the texture would not show them.
	TargetTexture.Apply();

	// Reports the peak truncated to whole numbers, for example "350 at 4200RPM"; a curve that
	// never rises above zero reports "0 at 0RPM".
	return ((int)YMaximum).ToString() + " at " + ((int)XMax).ToString() + "RPM";

}


	
}
