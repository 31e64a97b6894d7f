using Xunit;

public class SmokeTests : Play
{
	[Fact]
	public void SandboxBoots()
	{
		Boot("sandbox");
		Run("frames 3");
		Assert.NotNull(Find("Cube1"));
	}
}
