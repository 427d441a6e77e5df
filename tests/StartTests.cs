/*
 * Drives the game through Game.Home and Game.Run and checks startup table loading, language
 * switching, RefBase column parsing, Send dispatch while a handler removes itself, and the
 * open/close hooks of WindowMgr. The tests work on global state such as singleton windows, table
 * caches and the Send registry, so most begin with Game.Home.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesMainWindowWithAllTablesLoaded()
    {
        Game.Home();
        Assert.True(MainWindow.Instance.hasOpen);
        Assert.False(LoadingWindow.Instance.hasOpen);
        // Game.Run with a show command returns text that is expected to hold the paths of the
        // window's controls.
        Assert.Contains("MainWindow/btnSetting", Game.Run("show MainWindow"));
        Assert.Equal(16, RefLevel.GetTargetList(LevelType.Normal).Count);
        Assert.NotEmpty(RefIcon.cacheMap);
        Assert.NotEmpty(RefGeneral.cacheMap);
        Assert.NotEmpty(RefLanguage.cacheMap);
        Assert.NotEmpty(RefLv.cacheMap);
        Assert.NotEmpty(RefWeapon.cacheMap);
        Assert.NotEmpty(RefShield.cacheMap);
        Assert.NotEmpty(RefMagic.cacheMap);
        Assert.Equal(5, BattleMgr.Instance.randomLevelList.Count);
    }

    [Fact]
    public void LanguageSwitchChangesTheNextWindowsText()
    {
        Game.Home();
        Game.Run("click MainWindow/btnSetting", "click SettingWindow/btnChinese", "click MainWindow/btnNormal");
        // The author label is read from a window opened after the language change, so it shows the
        // chosen language's text.
        Assert.Equal("作者  ???", Game.Text("SelectLevelWindow/txtName/txtAuthor"));
        Game.Home();
        Game.Run("click MainWindow/btnSetting", "click SettingWindow/btnEnglish", "click MainWindow/btnNormal");
        Assert.Equal("by  ???", Game.Text("SelectLevelWindow/txtName/txtAuthor"));
    }

    /// <summary>
    /// Minimal RefBase subclass whose first key column is ID, used to test column parsing on its
    /// own.
    /// </summary>
    class Row : RefBase
    {
        public override string GetFirstKeyName() { return "ID"; }
    }

    [Fact]
    public void RefBaseReadsListsEnumsBoolsAndMissingColumns()
    {
        Game.Home();
        Row row = new Row();
        // The list "1;;2;" is expected to parse to {1, 2}, so empty entries are dropped. The line
        // number 3 reappears in the error text checked at the end.
        row.LoadByLine(new Dictionary<string, string> { { "ID", "7" }, { "List", "1;;2;" }, { "Type", "Jigsaw" }, { "Flag", "1" }, { "Off", "0" } }, 3);
        Assert.Equal(new List<int> { 1, 2 }, row.GetList<int>("List", typeof(int)));
        Assert.Equal(LevelType.Jigsaw, (LevelType)row.GetEnum("Type", typeof(LevelType)));
        Assert.True(row.GetBool("Flag"));
        Assert.False(row.GetBool("Off"));
        Assert.Equal(7, row.GetInt("ID"));
        // Game.Run with no commands is called here so the count at the end covers only the three
        // lookups below.
        Game.Run();
        Assert.Equal(string.Empty, row.GetString("Nothing"));
        Assert.Equal(0, row.GetInt("Nothing"));
        Assert.Empty(row.GetList<string>("Nothing", typeof(string)));
        // Split yields one more piece than there are matches, so 3 pieces minus... rather, 4
        // pieces minus 1 gives 3, one error for each missing-column read.
        Assert.Equal(3, Game.Run().Split("Error: Row line 3: no column Nothing").Length - 1);
    }

    [Fact]
    public void SendReachesEveryHandlerEvenWhenOneUnregistersDuringTheSend()
    {
        List<string> calls = new List<string>();
        BroadcastCallBack first = null;
        // first is declared as null before it is assigned so the lambda can refer to itself when
        // unregistering.
        first = objs => { calls.Add("first " + objs[0]); Send.UnregisterMsg(SendType.TimeUpdate, first); };
        BroadcastCallBack second = objs => calls.Add("second " + objs[0]);
        Send.RegisterMsg(SendType.TimeUpdate, first);
        Send.RegisterMsg(SendType.TimeUpdate, second);
        Send.SendMsg(SendType.TimeUpdate, 1);
        Send.SendMsg(SendType.TimeUpdate, 2);
        Send.UnregisterMsg(SendType.TimeUpdate, second);
        Send.SendMsg(SendType.TimeUpdate, 3);
        // second still runs in the send where first removes itself. first is absent from send 2,
        // and send 3 reaches no handler.
        Assert.Equal(new[] { "first 1", "second 1", "second 2" }, calls);
    }

    /// <summary>
    /// Counts each lifecycle hook call so the test can check how often WindowMgr runs them.
    /// </summary>
    class ProbeWindow : BaseWindowWrapper<ProbeWindow>
    {
        public int initCtrl, initMsg, clearMsg, preOpen;
        protected override void InitCtrl() { initCtrl++; }
        protected override void InitMsg() { initMsg++; }
        protected override void ClearMsg() { clearMsg++; }
        protected override void OnPreOpen() { preOpen++; }
    }

    [Fact]
    public void WindowMgrOpensClosesAndReopensWithoutRegisteringTwice()
    {
        Game.Home();
        ProbeWindow window = ProbeWindow.Instance;
        // Reading Instance creates an inactive object named after the type and runs InitCtrl once.
        Assert.Equal("ProbeWindow", window.gameObject.name);
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(1, window.initCtrl);
        WindowMgr.Instance.OpenWindow<ProbeWindow>();
        WindowMgr.Instance.OpenWindow<ProbeWindow>();
        Assert.True(window.hasOpen && window.gameObject.activeSelf);
        // A second open runs OnPreOpen again but does not run InitMsg again.
        Assert.Equal(1, window.initMsg);
        Assert.Equal(2, window.preOpen);
        WindowMgr.Instance.CloseWindow<ProbeWindow>();
        WindowMgr.Instance.CloseWindow<ProbeWindow>();
        Assert.False(window.hasOpen || window.gameObject.activeSelf);
        // Closing twice runs ClearMsg only once.
        Assert.Equal(1, window.clearMsg);
        WindowMgr.Instance.OpenWindow<ProbeWindow>();
        // Reopening registers messages again, but the controls are not built again.
        Assert.Equal(2, window.initMsg);
        Assert.Equal(1, window.initCtrl);
        WindowMgr.Instance.CloseWindow<ProbeWindow>();
    }
}
