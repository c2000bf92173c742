/*
 * Checks two rules outside the example scene: MapGenerator's weighted random index and CoinData's
 * weight by height. The map component still lives on a GameObject in the engine's static scene, so
 * Dispose unloads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests : IDisposable
{
    public void Dispose() => Engine.Unload();

    [Fact]
    public void WeightedIndexTakesInfinityFirstAndSkipsUnusableWeights()
    {
        var map = new GameObject().AddComponent<MapGenerator>();
        Assert.Equal(-1, map.GetRandomWeightedIndex(null));
        Assert.Equal(-1, map.GetRandomWeightedIndex(new float[0]));
        // Zero, negative and NaN weights are all unusable, so such an array gives -1, as null and
        // empty do.
        Assert.Equal(-1, map.GetRandomWeightedIndex(new[] { 0f, -2f, float.NaN }));
        Assert.Equal(2, map.GetRandomWeightedIndex(new[] { 1f, 5f, float.PositiveInfinity }));
        Assert.Equal(1, map.GetRandomWeightedIndex(new[] { float.NaN, 2f, -3f, 0f }));
    }

    [Fact]
    public void CoinWeightTakesTheFirstRangeHoldingTheHeightElseTheLastEntry()
    {
        var coin = new CoinData { Probability = new List<CoinDataProbability>
        {
            new CoinDataProbability { Range = new Vector2(0, 10), Weight = 1 },
            new CoinDataProbability { Range = new Vector2(5, 20), Weight = 2 },
        } };
        // Height 10 lies in both ranges and the first one gives 1; 50 lies in neither, so the last
        // entry's 2 is used.
        Assert.Equal(1, coin.GetWeight(10));
        Assert.Equal(2, coin.GetWeight(50));
    }
}
