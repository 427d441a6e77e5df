/*
 * Checks single game components through host commands: the confirm window's two callbacks and its
 * closing, a pooled effect that animates, frees itself and is reused, the flash fade, and the
 * weapon and shield description text in English and Chinese. Each test starts with Game.Home, so
 * the shared scene is back at its start before any window is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void SureWindowCallsSureOrCancelOnceAndCloses()
    {
        Game.Home();
        int sure = 0, cancel = 0;
        SureWindow.Instance.OpenWindow("Title", "Text", () => sure++, () => cancel++);
        Assert.Equal("Title", Game.Text("SureWindow/txtTitle"));
        Assert.Equal("Text", Game.Text("SureWindow/txtDesc"));
        Game.Run("click SureWindow/btnSure");
        Assert.Equal(1, sure);
        Assert.False(SureWindow.Instance.hasOpen);
        SureWindow.Instance.OpenWindow("Title", "Text", () => sure++, () => cancel++);
        Game.Run("click SureWindow/btnCancel");
        Assert.Equal(new[] { 1, 1 }, new[] { sure, cancel });
        Assert.False(SureWindow.Instance.hasOpen);
        // Opened with no sure callback: pressing Sure must still close the window, and the error
        // line must appear in the log that Game.Run hands back.
        SureWindow.Instance.OpenWindow("Title", "Text", null);
        Assert.Contains("Error: sureCallback is null", Game.Run("click SureWindow/btnSure"));
        Assert.False(SureWindow.Instance.hasOpen);
    }

    [Fact]
    public void PoolPlaysAnEffectThatFreesItselfAndHandsItOutAgain()
    {
        Game.Home();
        GameObject prefab = LocalAssetMgr.Instance.Load_Anim("magic7");
        // The loaded prefab gets a two-frame animation here, so the test knows which sprite names
        // to expect on the effect.
        prefab.AddComponent<SpriteAnimation>().frames = new[] { Resources.Load<Sprite>("Anim/magic7_0"), Resources.Load<Sprite>("Anim/magic7_1") };
        Transform target = new GameObject("target").transform;
        PoolMgr.Instance.PlayMagicEffect(target, 7);
        GameObject effect = target.GetChild(0).gameObject;
        Assert.True(effect.activeInHierarchy);
        Assert.Equal("Anim/magic7_0", effect.GetComponent<Image>().sprite.name);
        // 0.15 s must lie past the first frame but before the end; 0.1 s more must finish both
        // frames and deactivate the effect.
        Game.Run("wait 0.15");
        Assert.Equal("Anim/magic7_1", effect.GetComponent<Image>().sprite.name);
        Game.Run("wait 0.1");
        Assert.False(effect.activeSelf);
        // The pool must hand out the freed effect first, then, since that one is now taken again,
        // a different object.
        Assert.Same(effect, PoolMgr.Instance.GetEffect("magic7"));
        Assert.NotSame(effect, PoolMgr.Instance.GetEffect("magic7"));
    }

    [Fact]
    public void FlashFadesAndHidesItself()
    {
        Game.Home();
        FlashProxy flash = new GameObject("flash").AddComponent<FlashProxy>();
        flash.Flash();
        Game.Run("wait 0.15");
        float alpha = flash.GetComponent<Image>().color.a;
        // Part way through the fade alpha must lie strictly between 0 and 0.7; 0.2 s later the
        // flash must have hidden itself.
        Assert.True(alpha > 0 && alpha < 0.7f);
        Game.Run("wait 0.2");
        Assert.False(flash.gameObject.activeSelf);
    }

    [Fact]
    public void WeaponAndShieldDescriptionsInBothLanguages()
    {
        Game.Home();
        Assert.Equal("Flame Blade [15,25,40]", RefWeapon.GetAtkDesc(2));
        Assert.Equal("Iron Shield Def: +20%", RefShield.GetDefDesc(2));
        Assert.Equal(new[] { 2 }, RefWeapon.GetSpecialWeapon());
        Assert.Equal(1, RefMagic.GetRef(1).ID);
        RefLanguage.CurLang = SystemLanguage.Chinese;
        Assert.Equal("烈焰之刃 [15,25,40]", RefWeapon.GetAtkDesc(2));
        Assert.Equal("铁盾 防御: +20%", RefShield.GetDefDesc(2));
        RefLanguage.CurLang = SystemLanguage.English;
        // Clears the log first, so the next Run returns only what the unknown key 9 printed.
        Game.Run();
        Assert.Equal(string.Empty, RefWeapon.GetAtkDesc(9));
        Assert.Contains("Error: error RefWeapon key:9", Game.Run());
    }
}
