/*
 * Gives integer, float and coin-flip random values, all drawn from a lazily built pool of
 * System.Random instances seeded from clock ticks. With maxRanCnt at 1, the pool holds one
 * generator that every call reuses.
 */
using System;
using System.Collections.Generic;

public class HLUtil {

	static int maxRanCnt = 1;
	static int seed = 29123;
	static List<Random> ranList = null;
	static int curRan = 0;
	static int lastResult  = 0;
	public static int Random(int min, int max) { //[min,max)            
		// 随机数
		if (max <= min) {
			// An empty or reversed range returns max without drawing, e.g. Random(3, 3) gives 3.
			return max;
		}
		// 可选：创建供随机数发生器使用的新实例
		if (ranList == null) {
			ranList = new List<Random>();
		}
		// 为每个Ran创建实例化时间因数
		if (ranList.Count <= curRan) {
			long tickCount = DateTime.Now.Ticks;
			Random r = new Random(((int)((int)tickCount & 0xffffffffL)  | (int) (tickCount >> 32)));
			ranList.Add(r);
		}
		int result = ranList[curRan].Next(min, max);
		
		curRan ++;
		if (curRan >= maxRanCnt) {
			curRan = 0;
		}

		lastResult = result;
		return result;
	}

	
	public static float Random(float min, float max) {
		// Scales the range to hundredths, e.g. (0.5, 1.5) draws 50 to 149 and returns 0.5 to 1.49.
		int resulti = Random((int)(min * 100), (int)(max * 100));
		float result = resulti / 100f;


		return result;
	}
	
	public static bool Random() {
		int resulti = Random(0, 2);
		if (resulti == 0) {
			return false;
		} else {
			return true;
		}
	}
}
