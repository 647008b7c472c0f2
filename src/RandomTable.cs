/*
 * A weighted picker over Items. RollElement draws a number between 0 and the total weight and
 * returns the first item whose running sum exceeds it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomTable : MonoBehaviour {
	
	public List<WeightedItem> Items;
	
	public GameObject RollElement() {
		// With weights 1 and 3 and a draw of 2.5, the running sums are 1 then 4, so the second
		// item is returned. Null comes back when no sum exceeds the draw, as with zero total
		// weight.
		var rand = Random.Range(0, WeightSum);
		var sum = 0.0f;
		foreach (var item in Items) {
			sum += item.Weight;
			if (rand < sum) {
				return item.Item;
			}
		}
		return null;
	}

	public List<GameObject> RollElements(int ElementCount) {
		var result = new List<GameObject>();
		for (int elementIndex = 0; elementIndex < ElementCount; elementIndex++) {
			result.Add(RollElement());
		}
		return result;
	}

	private float WeightSum {
		get {
			if (_WeightSum < 1.0f) {
				_WeightSum = CalculateWeightsSum();
			}
			return CalculateWeightsSum();
		}
	}

	private float CalculateWeightsSum() {
		float sum = 0.0f;
		foreach (var item in Items) {
			sum += item.Weight;
		}
		return sum;
	}

	private float _WeightSum;
}
