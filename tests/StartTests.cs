using CyreLor;
using Xunit;

namespace FarmTests
{
    public class StartTests : FarmTest
    {
        [Fact]
        public void StartShowsTheBaseLayer()
        {
            Assert.Equal(Page.Base, Scene.Page);
            string screen = Scene.Screen();
            for (int i = 0; i < 9; i++)
            {
                Assert.Contains($"ItemSlot(Clone)[{i}]/emptyGO/startPriceLabel", screen);
            }
            Assert.Equal("100", Text("WindowResources/goldValue"));
            Assert.Equal("50", Text("WindowResources/gemsValue"));
            Assert.Equal("0", Text("WindowResources/seedsValue"));
            Assert.Equal("0/s", Text("WindowResources/ipsValue"));
            Assert.Equal("1", Text("WindowResources/levelValue"));
            Assert.Equal("1/12", Text("WindowResources/plantsValue"));
        }
    }
}
