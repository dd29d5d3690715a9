/*
 * Drives PanelMgr with a probe panel that records every lifecycle hook it receives. The test
 * checks that a second open returns the same instance, that open arguments land in args, that the
 * skin is placed under the Normal layer object, and the order of the hooks from open to close.
 */
using UnityEngine;
using Xunit;

public class PanelTests : GameFixture
{
    class ProbePanel : PanelBase
    {
        public string calls = "";
        public override void Init(params object[] args) { base.Init(args); calls += "Init;"; }
        public override void OnShowing() { calls += "OnShowing;"; }
        public override void OnShowed() { calls += "OnShowed;"; }
        public override void OnCloseing() { calls += "OnCloseing;"; }
        public override void OnCloseed() { calls += "OnCloseed;"; }
        public void CloseSelf() { Close(); }
    }

    [Fact]
    public void PanelMgrOpensAndClosesPanelsThroughTheirHooks()
    {
        PanelMgr mgr = Make<PanelMgr>("PanelMgr");
        new GameObject("Normal").transform.SetParent(mgr.transform, false);

        ProbePanel probe = mgr.OpenPanel<ProbePanel>("Probe", 7);
        Assert.Same(probe, mgr.OpenPanel<ProbePanel>("Probe"));
        Assert.Equal(7, probe.args[0]);
        Assert.Equal("Normal", probe.skin.transform.parent.name);
        GameObject skin = probe.skin;
        probe.CloseSelf();
        // One engine step lets the close finish. After that the skin compares equal to null, which
        // is Unity's check for a destroyed object.
        EngineLoop.Step();
        Assert.Equal("Init;OnShowing;OnShowed;OnCloseing;OnCloseed;", probe.calls);
        Assert.True(skin == null);
    }
}
