/*
 * Checks the Tool helpers on bare GameObjects that At places at given positions: picking the
 * closer object, testing rect overlap and swapping canvas sort orders.
 */
using UnityEngine;
using Xunit;

public class ToolTests : Host
{
    /// <summary>
    /// Makes a bare object at (x, y, 0).
    /// </summary>
    static GameObject At(float x, float y)
    {
        var go = new GameObject();
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    [Fact]
    public void ClosestObjectPicksTheNearerOne()
    {
        GameObject self = At(0, 0), near = At(1, 1), far = At(-3, 0);
        Assert.Same(near, Tool.ClosestObject(self, near, far));
        // Argument order does not matter: near is √2 ≈ 1.41 away, far is 3.
        Assert.Same(near, Tool.ClosestObject(self, far, near));
    }

    [Fact]
    public void RectTransformsOverlapOnlyWhenTheirRectsMeet()
    {
        GameObject a = At(0, 0), b = At(50, 50), c = At(300, 0);
        // b is 50 away on each axis and overlaps; c is 300 along x and does not.
        Assert.True(Tool.IsRectTransformOverlap(a, b));
        Assert.False(Tool.IsRectTransformOverlap(a, c));
    }

    [Fact]
    public void CanvasSortOrderExchangeSwapsTheOrders()
    {
        GameObject a = At(0, 0), b = At(0, 0);
        a.AddComponent<Canvas>().sortingOrder = 1;
        b.AddComponent<Canvas>().sortingOrder = 5;
        // The two canvases' orders, 1 and 5, swap.
        Tool.CanvasSortOrderExchange(a, b);
        Assert.Equal(5, a.GetComponent<Canvas>().sortingOrder);
        Assert.Equal(1, b.GetComponent<Canvas>().sortingOrder);
    }
}
