/*
 * Checks game rules by feeding scripted commands (clicks, keys, waits, mouse moves, presses) to
 * the game and asserting on the text lines it emits, where lines starting with "♪" name sounds.
 * Each test opens a session with Play, and where cause must be kept apart from effect, it reads
 * only the lines from the commands that follow through More.
 */
using System.Linq;
using Xunit;
using static PELDATOR.Tests.Game;

namespace PELDATOR.Tests
{
    /// <summary>
    /// The rules and branches that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Shared script step of a space press followed by a Forja click, reused by three tests.
        /// </summary>
        private const string SantuarioThenForja = "key space\nclick Forja\n";

        [Fact]
        public void ButtonWithoutStockRefusesTheClick()
        {
            string[] lines = Play(Start + "click Santuario\nwait 3.1");
            string[] refused = More("click Capilla");

            // Takes the last Capilla line so the check reflects the button's state after the wait.
            Assert.Equal("Capilla off", lines.Last(l => l.StartsWith("Capilla ")));
            // An empty result means the refused click produced no output at all.
            Assert.Empty(refused);
        }

        [Fact]
        public void StockDrainedToZeroShowsItsNoticeAndItsVoiceWaitsBehindThePlayingOne()
        {
            string[] lines = Play(Start + PlaceSantuario(10, 0) + "wait 1\n" + SantuarioThenForja);
            string[] later = More("wait 1");

            Assert.Subset(lines.ToHashSet(), new[] { "♪ buildingUnderConstruction", "Energía: 0", "Aviso: No te queda energía" }.ToHashSet());
            // The depletion voice must be absent from the first batch yet present a second later,
            // so it was queued rather than dropped.
            Assert.DoesNotContain("♪ energyDepleted", lines);
            Assert.Contains("♪ energyDepleted", later);
        }

        [Fact]
        public void PlacementIsRefusedOverTheLimitAndNotBlockedByTheOtherRealm()
        {
            Play(Start + PlaceSantuario(10, 0) + "wait 1\n" + SantuarioThenForja + "wait 3.1\nclick Forja");
            string[] overLimit = More("mouse 30 30\nwait 0.1\npress");
            // These are the same coordinates passed to PlaceSantuario, and the Forja is still
            // accepted there.
            string[] overHeaven = More("mouse 10 0\nwait 0.1\npress");

            Assert.Contains("ForjaPreview deployColor: (1, 0, 0, 1)", overLimit);
            Assert.DoesNotContain("♪ hellBuilding", overLimit);
            Assert.Contains("♪ hellBuilding", overHeaven);
        }

        [Fact]
        public void SpaceDoesNothingWhilePlacing()
        {
            string[] lines = Play(Start + "click Santuario\nwait 3.1\nclick Santuario\nkey space\nwait 1.1");

            // No line starting with "▶" may appear while placing.
            Assert.DoesNotContain(lines, l => l.StartsWith("▶"));
        }

        [Fact]
        public void OneRealmWorldWinsWithTheUnbalancedScore()
        {
            string[] lines = Play(Start + PlaceSantuario(10, 0) + "wait 33");

            // The nine lines from balanceTheme onward must match exactly and in this order.
            Assert.Equal(new[] { "♪ balanceTheme", "♪ victorySound", "♪ victory", "Victoria shown", "Victoria Años: 6 años", "Victoria Almas: 60", "Victoria Empatía: 12", "Victoria Pureza: 0", "Victoria Instinto: 0" },
                lines.SkipWhile(l => l != "♪ balanceTheme").Take(9));
            Assert.Equal("Victoria Equilibrio: 3 (-1..3)", lines.Last());
        }

        [Fact]
        public void BalancedWorldWinsWithTheBalancedScore()
        {
            string[] lines = Play(Start + PlaceSantuario(10, 0) + "wait 1\n" + SantuarioThenForja + "wait 3.1\nclick Forja\nmouse -10 0\nwait 0.1\npress\nwait 30");

            // Single fails the test if any of the three labels is missing or repeated.
            int qualities = new[] { "Victoria Empatía: ", "Victoria Instinto: ", "Victoria Pureza: " }.Sum(label => int.Parse(lines.Single(l => l.StartsWith(label)).Substring(label.Length)));
            // In the balanced world the years figure must equal the sum of the three qualities.
            Assert.Equal($"Victoria Años: {qualities} años", lines.Single(l => l.StartsWith("Victoria Años")));
            Assert.Equal("Victoria Equilibrio: 0 (-3..3)", lines.Last());
        }
    }
}
