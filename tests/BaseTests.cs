/*
 * Checks the shared base scripts: a second GameManager logs the duplicate-singleton error while
 * GameManager.I keeps the first, the ALRORIOList registry lists every unit but only enabled ones
 * as active and drops a destroyed one after a frame, and DebugUtils.AssertMsg logs its message as
 * an error.
 */
using UnityEngine;
using Xunit;

public class BaseTests : SceneTest
{
    class Unit : ALRORIOList<Unit>
    {
    }

    [Fact]
    public void SecondSingletonThrowsAndListsFollowEnable()
    {
        GameManager first = Add<GameManager>("GameManager");
        Add<GameManager>("GameManager");
        Assert.Contains("is instantiating a singleton that has already been declared, of type GameManager", Log);
        Assert.Same(first, GameManager.I);

        Unit a = Add<Unit>("A");
        Unit b = Add<Unit>("B");
        b.gameObject.SetActive(false);
        Assert.Equal(new[] { a, b }, Unit.Units);
        Assert.Equal(new[] { a }, Unit.ActiveUnits);
        b.gameObject.SetActive(true);
        Assert.Equal(2, Unit.ActiveUnits.Count);
        Object.Destroy(a.gameObject);
        Engine.Run(0f);
        Assert.Equal(1, Unit.Cnt);
        Assert.Same(a, a.ThisT.GetComponent<Unit>());

        DebugUtils.AssertMsg(false, "chunk count is negative");
        Assert.Contains("ERROR: chunk count is negative", Log);
    }
}
