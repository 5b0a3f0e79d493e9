/*
 * Checks three rules through the same Play setup: power coming back re-enables only undamaged
 * guns, an uncollected crystal lasts 3.5 s, and rate-of-fire upgrades stop at a multiplier of 3.
 */
using com.ootii.Messages;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void PowerBackOnlineReenablesOnlyUndamagedGuns()
    {
        StartGame();
        host.Run("wait 6.5");

        // Sending OutOfPower directly toggles the power without draining energy; by 6.5 s Gun1 is
        // damaged.
        MessageDispatcher.SendMessage(GameManager.Instance, Messages.OutOfPower, true, 0);
        Assert.True(Get<Gun>("Gun2").IsDisabled);
        MessageDispatcher.SendMessage(GameManager.Instance, Messages.OutOfPower, false, 0);

        Assert.False(Get<Gun>("Gun2").IsDisabled);
        Assert.True(Get<Gun>("Gun1").IsDisabled);
    }

    [Fact]
    public void UncollectedCrystalVanishesAfterThreeAndAHalfSeconds()
    {
        StartGame();
        host.Run("click Gun1");
        Assert.True(PlayUntil(() => Host.Find("Crystal") != null, 20f));

        host.Run("wait 3.4");
        Assert.NotNull(Host.Find("Crystal"));
        host.Run("wait 0.2");
        Assert.Null(Host.Find("Crystal"));
    }

    [Fact]
    public void RateOfFireIsCappedAtThree()
    {
        // Fifty 5% upgrades would give about 11.5 if nothing capped them.
        for (int i = 0; i < 50; i++)
        {
            GameManager.Instance.UpgradeRateOfFire();
        }

        Assert.Equal(3f, Get<UnityEngine.Animator>("Turret").GetFloat("FireMultiplier"));
    }
}
