using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;
public class Probe
{
    readonly ITestOutputHelper o;
    public Probe(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void P()
    {
        using (Game g = new Game())
        {
            o.WriteLine(g.Screen);
            g.StartRun();
            g.Run("call GamePanel.RightButtonDown");
            g.Wait(1);
            o.WriteLine(g.Screen);
            g.EndRun();
            g.Wait(1.1f);
            o.WriteLine(g.Screen);
            File.WriteAllText("/tmp/probe/log.txt", g.Log);
        }
    }
}
