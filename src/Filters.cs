using UnityEngine;

public static class Filters{

	/// <summary>
	/// Nines the point low pass filter. 
	/// </summary>
	/// <returns>The point low pass filter.</returns>
	/// <param name="matrix">Matrix.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static float NinePointLowPassFilter(float[,] matrix, int x, int y){
		// Dimension 0 is rows (y) and dimension 1 is columns (x), so indexing is matrix[y, x].
		int width = matrix.GetLength(1);
		int height = matrix.GetLength(0);

		// Out-of-range coordinates are clamped to the nearest edge cell.
		x = Mathf.Clamp(x, 0, width-1);
		y = Mathf.Clamp(y, 0, height-1);

		float v0 = 0;
		float v1 = 0;
		float v2 = 0;
		float v3 = 0;
		float v4 = 0;
		float v5 = 0;
		float v6 = 0;
		float v7 = 0;

		// Every cell weighs one ninth even at edges, where missing neighbours count as zero, so
		// border results come out darker.
		float filterStrength = 1.0f/9.0f;
		
		//check left side

		if(x==0){
			v0 = 0;
			v4 = 0;
			v6 = 0;
		}else{
			v0 = matrix[y, x-1]*filterStrength;
		}
		//check right side
		if(x == width-1){
			v1 = 0;
			v5 = 0;
			v7 = 0;
		}else{
			v1 = matrix[y, x+1]*filterStrength;
		}
		//check down side
		if(y == 0){
			v3 = 0;
			v6 = 0;
			v7 = 0;
		}else{
			v3 = matrix[y-1, x]*filterStrength;
		}
		//check top side
		if(y == height-1){
			v2 = 0;
			v4 = 0;
			v5 = 0;
		}else{
			v2 = matrix[y+1, x]*filterStrength;
		}
		//check 4 surrounding squares for intensities
		if(x>0 && x<width-1 && y>0 && y<height-1){
			//left bottom
			v4 = matrix[y+1, x-1]*filterStrength;
			//right bottom
			v5 = matrix[y+1, x+1]*filterStrength;
			//left top
			v6 = matrix[y-1, x-1]*filterStrength;
			//right top
			v7 = matrix[y-1, x+1]*filterStrength;

		}

		float newValue = v4+v2+v5+ v0+ matrix[y, x]*filterStrength +v1+v6+v3+v7;

		return newValue;
	}

	public static float MedianFilter (float[,] matrix, int xPos, int yPos, int reach){
		// xCountTotal holds the row count and yCountTotal the column count, matching matrix[y, x].
		int xCountTotal = matrix.GetLength(0);
		int yCountTotal = matrix.GetLength(1);
		//how wide will the search window be
		int windowSize = reach * 2 + 1;
		// A reach of 1 gives a 3 by 3 window of 9 values; reach 0 returns the cell itself.
		float[] valuesInside = new float[windowSize*windowSize];
		int index = 0;
		for(int yCount = -reach; yCount <= reach; yCount ++){
			for(int xCount = -reach; xCount <= reach; xCount ++){
				int xPosAdjusted = xPos + xCount;
				int yPosAdjusted = yPos + yCount;

				//check if value is inside array
				if(xPosAdjusted>=0 && xPosAdjusted < yCountTotal && yPosAdjusted>=0 && yPosAdjusted < xCountTotal){
					if(index < valuesInside.Length){
						valuesInside[index] = matrix[yPosAdjusted, xPosAdjusted];
					}
				}else{
					//add out of bounds values as high values. 
					if(index < valuesInside.Length){
						// Outside cells count as 1, pushing the median up near borders.
						valuesInside[index] = 1;
					}
				}
				index ++;
			}
		}
		System.Array.Sort(valuesInside);
		// Odd window sizes make this the exact middle, e.g. index 4 of 9.
		return valuesInside[(valuesInside.Length-1)/2];
	}



}
