/*
 * Difficulty tuning asset in which each getter maps a progress value through its own
 * AnimationCurve and lerps between a min and max field, so the curve shapes how each quantity
 * moves between them. GetUnitsPack composes a wave by choosing a units set by progress, a random
 * group inside that set, and then filling slots by weighted least-used picks, where a group's
 * indexes point into unitsPrefabs. The remaining methods edit units sets and groups in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemiesData : ScriptableObject
{
	public List<Unit> unitsPrefabs;
	public List<UnitsSet> unitsSets;

	public AnimationCurve unitsSetsCurve;

	public AnimationCurve unitsCountCurve;
	public AnimationCurve waveCooldownCurve;
	public AnimationCurve phaseCooldownCurve;
	public AnimationCurve wavesCountCurve;
	public AnimationCurve attackPointsCountCurve;

	public int minUnitsCount = 1;
	public int maxUnitsCount = 10;

	/// <summary>
	/// The min field is the value at a curve output of 0 and the max field the value at 1, so here
	/// the cooldown shrinks as its curve rises: a curve value of 0.5 gives 10 seconds. Mathf.Lerp
	/// clamps the curve value to the range 0 to 1.
	/// </summary>
	public float minWaveCooldown = 15f;
	public float maxWaveCooldown = 5f;

	public float minPhaseCooldown = 20f;
	public float maxPhaseCooldown = 10f;

	public int minWavesCount = 1;
	public int maxWavesCount = 5;

	public int minAttackPointsCount = 1;
	public int maxAttackPointsCount = 3;

	public int unitsSetsCount { get { return unitsSets == null ? 0 : unitsSets.Count; } }

	public string[] unitsPrefabsNames
	{
		get
		{
			string[] result = new string[unitsPrefabs.Count];
			for (int i = 0; i < unitsPrefabs.Count; i++)
			{
				result[i] = unitsPrefabs[i].name;
			}
			return result;
		}
	}

	/// <summary>
	/// Example of the weighting: slots with rates 1 and 0.5 both start at 0. Picking the 0.5 slot
	/// raises its sum to 0.5, while the rate-1 slot never grows, so it wins every later pick. A
	/// slot with no rate entry counts as rate 0 and adds 1 per pick.
	/// </summary>
	public List<Unit> GetUnitsPack(float progress)
	{
		List<Unit> enemies = new List<Unit>();

		int count = Mathf.RoundToInt(Mathf.Lerp(minUnitsCount, maxUnitsCount, unitsCountCurve.Evaluate(progress)));

		// With 4 sets and a curve value of 0.4 this gives round(1.2) = 1.
		int index = Mathf.RoundToInt(Mathf.Lerp(0, unitsSets.Count - 1, unitsSetsCurve.Evaluate(progress)));
		UnitsSet.Group group = unitsSets[index].randomGroup;

		float[] rates = new float[group.indexes.Count];
		for (int i = 0; i < count; i++)
		{
			int groupUnitIndex = GetRandomIndexWithLowestRates(rates);
			float rate = group.GetUnitRate(groupUnitIndex);
			int unitIndex = group.GetUnitIndex(groupUnitIndex);

			rates[groupUnitIndex] += 1f - rate;
			enemies.Add(unitsPrefabs[unitIndex]);
		}

		return enemies;
	}

	/// <summary>
	/// Ties at the minimum are broken uniformly at random; exact float equality works here because
	/// the minimum is one of the array's own values.
	/// </summary>
	private int GetRandomIndexWithLowestRates(float[] rates)
	{
		float rate = Mathf.Min(rates);
		List<int> indexes = new List<int>();
		for (int i = 0; i < rates.Length; i++)
		{
			if (rate == rates[i])
			{
				indexes.Add(i);
			}
		}
		return indexes[Random.Range(0, indexes.Count)];
	}

	public float GetPhaseCooldown(float progress)
	{
		return Mathf.Lerp(minPhaseCooldown, maxPhaseCooldown, phaseCooldownCurve.Evaluate(progress));
	}

	public float GetWaveCooldown(float progress)
	{
		return Mathf.Lerp(minWaveCooldown, maxWaveCooldown, waveCooldownCurve.Evaluate(progress));
	}

	public int GetWavesCount(float progress)
	{
		return Mathf.RoundToInt(Mathf.Lerp(minWavesCount, maxWavesCount, wavesCountCurve.Evaluate(progress)));
	}

	public int GetAttackPointsCount(float progress)
	{
		return Mathf.RoundToInt(Mathf.Lerp(minAttackPointsCount, maxAttackPointsCount, attackPointsCountCurve.Evaluate(progress)));
	}

	public void AddNewUnitsSet()
	{
		unitsSets.Add(new UnitsSet());
	}

	public UnitsSet GetUnitsSet(int index)
	{
		return unitsSets[index];
	}

	public void RemoveUnitSet(int index)
	{
		unitsSets.RemoveAt(index);
	}

	[System.Serializable]
	public class UnitsSet
	{
		public List<Group> groups;

		/// <summary>
		/// A new set starts with one group, and a new group starts with one slot pointing at prefab
		/// 0 with rate 1.
		/// </summary>
		public UnitsSet()
		{
			groups = new List<Group>();
			groups.Add(new Group());
		}

		public int groupsCount { get { return groups.Count; } }

		public Group randomGroup { get { return groups[Random.Range(0, groups.Count)]; } }

		[System.Serializable]
		public class Group
		{
			public List<int> indexes;
			public List<float> rates;

			public Group()
			{
				indexes = new List<int>();
				rates = new List<float>();
				indexes.Add(0);
				rates.Add(1f);
			}

			public int unitsCount { get { return indexes.Count; } }

			public int GetUnitIndex(int index)
			{
				return indexes[index];
			}

			public float GetUnitRate(int index)
			{
				return index < rates.Count ? rates[index] : 0f;
			}

			public void SetUnitIndex(int index, int value)
			{
				indexes[index] = value;
			}

			/// <summary>
			/// Pads rates with zeros first: with 2 rates and index 4 it appends 3 zeros, which
			/// makes index 4 valid.
			/// </summary>
			public void SetUnitRate(int index, float value)
			{
				if (index >= rates.Count)
				{
					rates.AddRange(new float[index - (rates.Count - 1)]);
				}
				rates[index] = value;
			}

			public void AddNewUnitData()
			{
				indexes.Add(0);
				rates.Add(0f);
			}

			public void RemoveUnitData(int index)
			{
				indexes.RemoveAt(index);
				rates.RemoveAt(index);
			}
		}

		public Group GetGroup(int index)
		{
			return groups[index];
		}

		public void RemoveGroup(int index)
		{
			groups.RemoveAt(index);
		}

		public void AddNewGroup()
		{
			groups.Add(new Group());
		}
	}
}
