/*
 * Checks the first screen of a new game: level 1, a score of 0, fifteen blocks and exactly one
 * "Tap here" hint.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameShowsLevelOneNoScoreAndBlocksWithATapHint()
        {
            using var play = new Play();
            string screen = play.Screen;
            Assert.Contains("Canvas/Top/Level: 1", screen);
            Assert.Contains("Canvas/Top/Score: 0", screen);
            // Block lines in the screen dump start with "world  Blocks/Block(Clone)".
            Assert.Equal(15, screen.Split('\n').Count(line => line.StartsWith("world  Blocks/Block(Clone)")));
            Assert.Single(screen.Split('\n'), line => line.EndsWith(": Tap here"));
        }
    }
}
