using Xunit;
namespace WhaleWatcher.Tests { public class BuildTest { [Fact] public void Builds() { Assert.True(true); } } }
