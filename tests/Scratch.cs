using System.Threading;
using RAWanizer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScratchTests
{
    [Fact]
    public void FailingAtOnce()
    {
        var ct = new CommandTool("/bin/false", CommandTool.CommandToolTypeEnum.Raw2dng);
        var done = new ManualResetEvent(false);
        CommandResult r = null;
        ct.OnCommandFinished += (s, e) => { r = e.CommandInfo; done.Set(); };
        ct.RunCommandAsync("", null);
        Assert.True(done.WaitOne(10000));
        Assert.False(r.Success);
    }
}
