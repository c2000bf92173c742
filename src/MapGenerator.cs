/*
 * Builds an endless vertical strip of chunks around the root's height and destroys chunks that
 * fall too far below it. Each frame CheckLevel converts the root height to a level index and adds
 * or removes chunks at the edges of a window LevelView levels wide on each side. Each new chunk
 * gets two front objects, then tries the coin, side and power-up generators in random order and
 * stops after the first one that spawns something. Coin groups mark their level in isOcupied,
 * which blocks generators on that level and the one above. ResetGeneration must run before
 * CheckLevel, because it creates the dictionary and set and reads the sky limit and unlocked
 * power-ups from ShopController.THIS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

public class MapGenerator : SerializedMonoBehaviour
{
	/// <summary>
	/// Number of chunk levels kept below and above the root's current level.
	/// </summary>
	public int LevelView = 8;
	
	public List<FrontObjectsData> frontObjects;

	public List<SideObjectsData> sideObjects;

	public List<CoinGroupData> coindGroups;
	public List<CoinData> coinData;

	public List<PowerUpData> powerUpData;
	private List<PowerUpData> inPowerUpData;

	public Transform root;

	public GameObject frontObjectPrefab;
	public GameObject sideObjectPrefab;
	public GameObject coinPrefab;
	public GameObject SkyLimit;

	public float QoinProbability = 0.2f;
	public float SideProbability = 0.2f;
	public float PowerUpProbability = 0.2f;

	public GameMaster GameMaster;

	public List<int> SkyLimits;
	public int CurentSkyLimits;
	public TMPro.TMP_Text SkyLimitText;
	

	/// <summary>
	/// Codes matched by the switch in AddLevel; any other value throws NotImplementedException.
	/// </summary>
	private int[] GenOrder = new int[]
	{
		1,//Quoin 
		2,// Side
		3,//Power Up 
	};

	/// <summary>
	/// Maps a level index to the root GameObject of its chunk.
	/// </summary>
	public Dictionary<int, GameObject> generatedObjects;

	/// <summary>
	/// Levels that hold a coin group; _IsOcupied consults it.
	/// </summary>
	public HashSet<int> isOcupied;

	public int MinLevel;
	
	public int MaxLevel;

	public Vector2 Offset;
	
	private void Start()
	{
		ResetGeneration();
	}

	public void ResetGeneration()
	{
		// RemoveLevel destroys the chunk but leaves its key, so looping over Keys here does not
		// change the dictionary.
		if (generatedObjects != null)
		{
			foreach (var key in generatedObjects.Keys)
			{
				RemoveLevel(key);
			}
		}
		

		MinLevel = 0;
		MaxLevel = 0;
		generatedObjects = new Dictionary<int, GameObject>();
		isOcupied = new HashSet<int>();
		
		// Picks the first sky limit at or above the best height, and First throws if none
		// qualifies; e.g. limits {100, 200} with height 150 give 200, placed at local y 210.
		CurentSkyLimits = SkyLimits.First(x => (x >= ShopController.THIS.HeightReached));
		SkyLimit.transform.localPosition = new Vector3(0, CurentSkyLimits + 10, 0);
		SkyLimitText.text = $"{CurentSkyLimits} m";

		// Only power-ups whose shop progress is Open can spawn; every power-up name needs a
		// ShopProgressData entry.
		inPowerUpData = powerUpData.Where(x => ShopController.THIS.ShopProgressData[x.DataReference.Name].Open).ToList();
		
		ShopController.THIS.UpdateQuoinCountText();
		CheckLevel();
	}

	private void Update()
	{
		CheckLevel();
	}

	private void CheckLevel()
	{
		// 100/256 is 1/2.56, the chunk height used in AddLevel, so root y 12.8 gives level 5; the
		// cast truncates toward zero.
		var level = (int)(root.position.y * (100f / 256f));
		// The window is [from, to); with level 5 and LevelView 8 it covers -3 up to 12.
		var from = level - LevelView;
		var to = level + LevelView;
		// Only levels between the old and new edges are touched; when the window moves down,
		// neither loop runs.
		for (var i = MinLevel; i < from; i++)
		{
			RemoveLevel(i);
		}

		// Right after a reset MinLevel and MaxLevel are 0, so at level 0 this adds levels 0 to 7
		// and no negative levels.
		for (var i = MaxLevel; i < to; i++)
		{
			AddLevel(i);
		}

		MinLevel = from;
		MaxLevel = to;
	}

	private void AddLevel(int l)
	{
		GameObject chunkRoot;
		// Checks the half-open range [from, to), so the calls with (l - 1, l + 1) test only the
		// level below and this level.
		bool _IsOcupied(int from, int to)
		{
			for (var i = from; i < to; i++)
			{
				if (isOcupied.Contains(i)) return true;
			}

			return false;
		}

		bool _GenSide()
		{
			// Balconies need a roll below SideProbability and a level above 15.
			if (Random.Range(0f, 1f) >= SideProbability || l <= 15) return false;
			if (_IsOcupied(l - 1, l + 1)) return false;

			var rand = Random.Range(0f, 1f);
			// Splits the roll into thirds: flipped left balcony, right balcony, or both.
			if (rand < 0.33f)
			{
				_SpawnBalc(-5.05f, true);
			}
			else if (rand < 0.66f)
			{
				_SpawnBalc(5.05f, false);
			}
			else
			{
				_SpawnBalc(-5.05f, true);
				_SpawnBalc(5.05f, false);
			}

			return true;
		}

		bool _GenQuoinGroup()
		{
			// Coin groups need a roll below QoinProbability and a level above 5.
			if (Random.Range(0f, 1f) >= QoinProbability || l <= 5) return false;
			if (_IsOcupied(l - 1, l + 1)) return false;

			isOcupied.Add(l);

			var GroupData = coindGroups[Random.Range(0, coindGroups.Count)];

			// Coins are half a unit apart and _Offset shifts the group inside a 12-unit width;
			// with Size.x 8, width is 4 and _Offset 4, so columns run from local x -2 to 1.5.
			var _GroupWidth = GroupData.Size.x * (1f / 2f);
			var _Offset = (12f - _GroupWidth) / 2;

			// Weights are computed once per group, from the root's current height.
			var _Weights = coinData.Select(x => x.GetWeight(root.position.y)).ToArray();

			for (int x = 0; x < GroupData.Size.x; x++)
			{
				for (int y = 0; y < GroupData.Size.y; y++)
				{
					if (GroupData.Pattern[x, y])
					{
						// GetRandomWeightedIndex returns -1 when no weight is usable; coinData[-1] throws.
						var _Coin = coinData[GetRandomWeightedIndex(_Weights)];
						var _Obj = Instantiate(coinPrefab);
						_Obj.transform.SetParent(chunkRoot.transform);
						// Each pattern row y sits half a unit lower than the row before.
						_Obj.transform.localPosition = new Vector3((x * (1f / 2f)) - 6f + _Offset, -y * (1f / 2f), 0f);
						_Obj.GetComponent<SpriteRenderer>().sprite = _Coin.Sprite;
						_Obj.GetComponent<CoinPickup>().NominalValue = _Coin.Amount;
					}
				}
			}

			return true;
		}

		bool _GenPowerUp()
		{

			// With no unlocked power-ups this generator never spawns.
			if (!inPowerUpData.Any()) return false;
			
			// The power-up is picked uniformly before its own probability is rolled.
			var data = inPowerUpData[Random.Range(0, inPowerUpData.Count)];

			// The item's bought rarity level indexes the listing's rarity offers, whose Value is
			// the spawn chance.
			var rarity = ShopController.THIS.ShopProgressData[data.DataReference.Name].Rarity;

			var probability = ShopController.THIS.Listing[data.DataReference.Name].Rarity[rarity].Value;
			
			if (Random.Range(0f, 1f) >= probability || l <= 15) return false;
			if (_IsOcupied(l - 1, l + 1)) return false;


			void _SpawnPrefab(float x, GameObject prefab)
			{
				var _Obj = Instantiate(prefab);
				_Obj.transform.SetParent(chunkRoot.transform);
				// Places the prefab at x with a random shift of up to 3 units either way.
				_Obj.transform.localPosition = new Vector3(x + Random.Range(-3f, 3f), 0, 0);
				_Obj.name = "Front: " + prefab.gameObject.name;
			}

			_SpawnPrefab(0, data.Prefab);

			return true;
		}

		// Spawns a random side sprite at x; flip mirrors it for the left wall.
		void _SpawnBalc(float x, bool flip)
		{
			var _Obj = Instantiate(sideObjectPrefab);
			_Obj.transform.SetParent(chunkRoot.transform);
			_Obj.transform.localPosition = new Vector3(x, 0, 0);

			var spriteRenderer = _Obj.GetComponent<SpriteRenderer>();

			var data = sideObjects[Random.Range(0, sideObjects.Count)];

			spriteRenderer.sprite = data.Sprite;
			spriteRenderer.flipX = flip;

			_Obj.name = "Side: " + data.name;

			_Obj.GetComponent<BalconyKiller>();

		}

		void _SpawnFront(float x)
		{
			var _Obj = Instantiate(frontObjectPrefab);
			_Obj.transform.SetParent(chunkRoot.transform);
			_Obj.transform.localPosition = new Vector3(x, 0, 0);

			var spriteRenderer = _Obj.GetComponent<SpriteRenderer>();

			var data = frontObjects[Random.Range(0, frontObjects.Count)];

			spriteRenderer.sprite = data.Sprite;

			_Obj.name = "Front: " + data.name;
		}



		// A level already in the dictionary is not built again.
		if (generatedObjects.ContainsKey(l))
		{
			return;
		}

		chunkRoot = new GameObject();
		chunkRoot.name = $"Chunk level {l}";
		chunkRoot.transform.SetParent(transform);

		// Levels are 2.56 units apart, matching the conversion in CheckLevel.
		chunkRoot.transform.localPosition = new Vector3(0, 2.56f * l, 0);
		// Every chunk gets front objects at both edges, whatever the generators do.
		_SpawnFront(-7.61f);
		_SpawnFront(7.61f);

		generatedObjects.Add(l, chunkRoot);

		// Sorting by random keys shuffles the three codes; the loop stops at the first generator
		// that returns true, so a chunk holds at most one kind.
		var order = GenOrder.OrderBy(x => Random.Range(0f, 1f));
		foreach (var generatorInt in order)
		{

			bool makeBreak = false;

			switch (generatorInt)
			{
				case 1:
					makeBreak = _GenQuoinGroup();
					break;
				case 2:
					makeBreak = _GenSide();
					break;
				case 3:
					makeBreak = _GenPowerUp();
					break;
				default:
					throw new System.NotImplementedException();
			}

			if (makeBreak) break;
		}
	}

	/// <summary>
	/// Destroys the chunk and clears its occupancy mark; the dictionary entry stays.
	/// </summary>
	private void RemoveLevel(int l)
	{
		if (!generatedObjects.ContainsKey(l))
		{
			return;
		}

		isOcupied.Remove(l);
		Destroy(generatedObjects[l]);
	}

	/// <summary>
	/// Returns -1 for a null or empty array; a positive-infinity weight wins at once, and NaN or
	/// negative weights are ignored.
	/// </summary>
	public int GetRandomWeightedIndex(float[] weights)
    {
        if (weights == null || weights.Length == 0) return -1;

        float w;
        float t = 0;
        int i;
        for (i = 0; i < weights.Length; i++)
        {
            w = weights[i];

            if (float.IsPositiveInfinity(w))
            {
                return i;
            }
            else if (w >= 0f && !float.IsNaN(w))
            {
                t += weights[i];
            }
        }

        // Walks the normalized running sum until it reaches r; weights {1, 3} give t 4, and r 0.5
        // passes 0.25, then 1.0, returning index 1.
        float r = Random.value;
        float s = 0f;
        int last = -1;

        for (i = 0; i < weights.Length; i++)
        {
            w = weights[i];
            if (float.IsNaN(w) || w <= 0f) continue;

            last = i;
            s += w / t;
            // Float rounding can leave s just under r; the last positive weight then takes it.
            if (s >= r) return i;
        }

        // If no weight is positive, last stays -1.
        return last;
    }
	

}
