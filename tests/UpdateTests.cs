using System.Threading;
using Xunit;
using ZalteTra;
using ZalteTra.PelranixWebService;

// Needs the update server's stand-in at the config's URL, started with NEWEST 1.00, this version (see README).
public class UpdateTests
{
	static string Check(string version)
	{
		Service service = new Service();
		string result = null;
		ManualResetEvent done = new ManualResetEvent(false);
		service.checkForUpdatesCompleted += (s, e) => { result = e.Error != null ? e.Error.Message : e.Result; done.Set(); };
		service.checkForUpdatesAsync(version);
		Assert.True(done.WaitOne(10000));
		return result;
	}

	[Fact]
	public void OnlyAnOlderVersionGetsTheNewestBack()
	{
		Assert.Equal("1.00", Check("0.10"));
		Assert.Equal("", Check(ApplStatics.version()));
	}
}
