using System.Linq;
using System.Reflection;
using PELDATOR.Core;
using PELDATOR.Structures;
using UnityEngine;
using Xunit;
using static PELDATOR.Tests.Game;

namespace PELDATOR.Tests
{
    /// <summary>
    /// One test a job of DESIGN.md, played from the start as a player would.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void MainMenuOpens()
        {
            string[] lines = Play("");

            // Take(5) pins only the opening lines: the scene load, the panels' first visibility
            // and the menu music, in that order.
            Assert.Equal(new[] { "scene 0 loaded", "MainMenu shown", "ObjectivesPanel hidden", "CreditsPanel hidden", "♪ menuTheme" }, lines.Take(5));
        }

        [Fact]
        public void CreditsAndBack()
        {
            string[] credits = Play("click Credits");
            string[] back = More("click Back");

            // SkipWhile starts the check at the click sound, so the menu's opening lines do not
            // matter; More continues the same menu, so Back finds the credits panel still open.
            Assert.Equal(new[] { "♪ buttonClick", "CreditsPanel shown", "MenuPanel hidden", "♪ creditsTheme" }, credits.SkipWhile(l => l != "♪ buttonClick").Take(4));
            Assert.Equal(new[] { "♪ buttonClick", "MenuPanel shown", "CreditsPanel hidden", "♪ menuTheme" }, back.Take(4));
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            string[] lines = Play("click Quit\nclick Play");

            Assert.Equal(new[] { "♪ buttonClick", "quit" }, lines.SkipWhile(l => l != "♪ buttonClick").Take(2));
            // Play put all the commands in Console.In, so what is still unread shows that no
            // command after the quit was taken.
            Assert.Equal("click Play", System.Console.In.ReadToEnd());
        }

        [Fact]
        public void PlayShowsObjectivesAndStartBeginsTheMatch()
        {
            string[] play = Play("click Play");
            string[] start = More("click Start");

            // The voice source is read by reflection from the private field, because it is the
            // only way to see that Start silenced the objective voice.
            Assert.Equal(new[] { "ObjectivesPanel shown", "MenuPanel hidden", "♪ heavenTheme", "♪ gameObjective" }, play.SkipWhile(l => l != "ObjectivesPanel shown").Take(4));
            Assert.Equal(new[] { "♪ buttonClick", "ObjectivesPanel hidden", "MainMenu hidden", "Match shown" }, start.Take(4));
            var voice = (AudioSource)typeof(SoundManager).GetField("voiceAudioSource", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SoundManager.instance);
            Assert.False(voice.isPlaying);
        }

        [Fact]
        public void MatchOpensWithStockLabelsAndTheRealmNotice()
        {
            // The notice is checked at 2.9 s and again after 0.2 s more, so it hides somewhere
            // between 2.9 and 3.1 s, 145 and 155 frames.
            string[] lines = Play(Start + "wait 2.9");
            string[] later = More("wait 0.2");

            Assert.Subset(lines.ToHashSet(), new[] { "Energía: 200", "Rocas: 200", "Almas: 0 / 50", "Días: 0 / 5", "Empatía: 0", "Instinto: 0", "Pureza: 0", "HellPanelTitle hidden", "Forja image hidden", "MinorNotificationPanel shown", "Aviso: Puedes presionar la barra espaciadora para cambiar de reino." }.ToHashSet());
            Assert.NotNull(GameObject.Find("HeavenPanelTitle"));
            // Last picks the newest line for the panel, so this proves no hide came before 2.9 s,
            // not just that a show happened.
            Assert.Equal("MinorNotificationPanel shown", lines.Last(l => l.StartsWith("MinorNotificationPanel")));
            Assert.Contains("MinorNotificationPanel hidden", later);
        }

        [Fact]
        public void EachDayCountsAndRingsWithNoticesOnTheLastThree()
        {
            // A wait of 30.1 is Math.Round(30.1 / 0.02) = 1505 frames.
            string[] lines = Play(Start + "wait 30.1");

            string[] days = lines.Where(l => l.StartsWith("Días") || l.StartsWith("♪ bells") || l.StartsWith("Aviso: Quedan") || l.EndsWith("Left") || l == "♪ lastDay").ToArray();
            Assert.Equal(new[]
            {
                "♪ bells1", "Días: 1 / 5", "♪ bells2", "Días: 2 / 5",
                "♪ bells3", "Días: 3 / 5", "Aviso: Quedan 3 días para la creación.", "♪ treeDaysLeft",
                "♪ bells4", "Días: 4 / 5", "Aviso: Quedan 2 días para la creación.", "♪ twoDaysLeft",
                "♪ bells5", "Días: 5 / 5", "Aviso: Quedan 1 días para la creación.", "♪ lastDay",
            }, days.Skip(1));
        }

        [Fact]
        public void ConstructionTakesItsCostLocksTheRealmAndCountsDown()
        {
            string[] lines = Play(Start + "click Santuario\nwait 2.9");
            // The overlay's scale is read between the two waits, while construction still runs;
            // the completion lines then come within the next 0.2 s.
            float overlay = GameObject.Find("SantuarioOverlay").transform.localScale.y;
            string[] built = More("wait 0.2");

            Assert.Subset(lines.ToHashSet(), new[] { "SantuarioOverlay shown", "♪ buildingUnderConstruction", "Rocas: 100", "Energía: 150", "Capilla off", "Santuario off" }.ToHashSet());
            Assert.InRange(overlay, 0.01f, 0.1f);
            // The filter drops the minor notice lines, whose timing overlaps the completion.
            Assert.Equal(new[] { "SantuarioOverlay hidden", "♪ buildingConstructed", "Santuario on" }, built.Where(l => !l.StartsWith("Minor")));
        }

        [Fact]
        public void TooltipDescribesTheBuildingWhileHovered()
        {
            string[] heaven = Play(Start + "hover Santuario");
            string[] hell = More("leave Santuario\nhover Forja");

            Assert.Contains("Tooltip shown", heaven);
            // The whole label is compared, so its colour tags and double spaces must match
            // exactly.
            Assert.Equal("TooltipText: <color=yellow> Nombre: </color>Santuario  <color=red> Requiere: </color>Rocas : 100 Energía : 50    <color=green> Otorga: </color>Empatía : 2 cada 2 hrs  Almas : 10 cada 2 hrs  <color=yellow> Equilibrio del cielo: </color> 3", heaven.Last());
            Assert.Equal("Tooltip hidden", hell.First());
            Assert.EndsWith("<color=yellow> Equilibrio del infierno: </color> 3", hell.Last(l => l.StartsWith("TooltipText")));
        }

        [Fact]
        public void PlacementFollowsTheMouseAndTakesAValidClickOnly()
        {
            string[] overCitadel = Play(Start + "click Santuario\nwait 3.1\nclick Santuario\nmouse 0 10\nwait 0.1\npress");
            string[] moved = More("mouse 10 0\nwait 0.1");
            Vector3 preview = GameObject.Find("Santuario(Clone)").transform.position;
            string[] placed = More("press");

            Assert.Contains("SantuarioPreview deployColor: (1, 0, 0, 1)", overCitadel);
            Assert.DoesNotContain("♪ heavenBuilding", overCitadel);
            Assert.Equal(new[] { "SantuarioPreview deployColor: (0, 1, 0, 1)" }, moved);
            // The preview follows the mouse to the world point under it, here (10, 0, 0).
            Assert.Equal((10f, 0f, 0f), (preview.x, preview.y, preview.z));
            Assert.Equal(new[] { "SantuarioPreview hidden", "SantuarioModel shown", "SantuarioEffect shown", "♪ heavenBuilding" }, placed.Take(4));
            // The slider line prints value (min..max), so the balance is 3 within -1 to 3.
            Assert.Equal("Equilibrio: 3 (-1..3)", placed.Last(l => l.StartsWith("Equilibrio")));
        }

        [Fact]
        public void PlacedBuildingYieldsEachIntervalAndTheSoulGoalPlaysOnce()
        {
            string[] first = Play(Start + PlaceSantuario(10, 0) + "wait 5");
            string[] later = More("wait 27");

            // PlaceSantuario waits 3.1 s for construction, picks the building, aims and presses;
            // the first yield then comes within 5 s.
            Assert.Equal(new[] { "Almas: 10 / 50", "Empatía: 2" }, first.SkipWhile(l => !l.StartsWith("Almas: 10")).Take(2));
            // Five more yields arrive within 27 s, and the count goes on past the goal to 60 / 50
            // instead of stopping at 50.
            Assert.Equal(new[] { "Almas: 20 / 50", "Almas: 30 / 50", "Almas: 40 / 50", "Almas: 50 / 50", "Almas: 60 / 50" }, later.Where(l => l.StartsWith("Almas")));
            Assert.Single(later, "♪ soulObjectiveDone");
        }

        [Fact]
        public void SpaceSwitchesRealmAndBack()
        {
            // "key space" holds the key for one frame only; the wait of 1.1 s (55 frames) lets the
            // transition finish.
            string[] toHell = Play(Start + "key space\nwait 1.1");
            string[] toHeaven = More("key space\nwait 1.1");

            // Each realm's title and building images swap before the animation and music lines.
            Assert.Equal(new[] { "HeavenPanelTitle hidden", "Santuario image hidden", "Capilla image hidden", "HellPanelTitle shown", "Forja image shown", "▶ HeavenToHell", "♪ transition", "♪ hellTheme" }, toHell.SkipWhile(l => l != "HeavenPanelTitle hidden").Where(l => !l.StartsWith("Minor")));
            Assert.Equal(new[] { "HeavenPanelTitle shown", "Santuario image shown", "Capilla image shown", "HellPanelTitle hidden", "Forja image hidden", "▶ HellToHeaven", "♪ transition", "♪ heavenTheme" }, toHeaven);
        }

        [Fact]
        public void MatchEndsOnTheTickAfterTheLastDayWithDefeat()
        {
            bool? won = null;
            // The handler is added after 30.1 s, so it records only an end that happens from then
            // on.
            Play(Start + "wait 30.1");
            Find<BuilderManager>("Match").OnGameEnded += (status, points) => won = status;
            string[] lastDay = More("wait 5.5");
            bool? wonOnTheLastDay = won;
            string[] end = More("wait 0.5");

            Assert.DoesNotContain("Derrota shown", lastDay);
            // The last day ends without a result: won is still null after 35.6 s, and defeat comes
            // within the next 0.5 s.
            Assert.Null(wonOnTheLastDay);
            Assert.Equal(new[] { "Días: 6 / 5", "♪ balanceTheme", "♪ defeatSound", "♪ tryAgain", "Derrota shown", "Derrota Años: 0 años", "Derrota Almas: 0" }, end.Take(7));
            Assert.False(won);
            // The match ends by setting the time scale to 0, which is why Play sets it back to 1.
            Assert.Equal(0, Time.timeScale);
        }

        [Fact]
        public void PauseStopsTimeResumeRestartsItAndRestartFromPausePlaysANewMatch()
        {
            // Pause comes right after the construction starts, so neither the 3 s construction nor
            // the first day can finish in the 7 s wait if time stopped.
            string[] paused = Play(Start + "click Santuario\nclick Pause\nwait 7");
            string[] resumed = More("click Resume\nwait 6");
            string[] restarted = More("click Pause\nclick Restart\n" + Start + "wait 6");

            Assert.Contains("♪ inGamePause", paused);
            Assert.DoesNotContain("Días: 1 / 5", paused);
            Assert.DoesNotContain("♪ buildingConstructed", paused);
            Assert.Subset(resumed.ToHashSet(), new[] { "♪ buildingConstructed", "Días: 1 / 5" }.ToHashSet());
            // Restart loads scene 0 again, so the restarted output begins with a new load and the
            // main menu.
            Assert.Equal(new[] { "scene 0 loaded", "MainMenu shown" }, restarted.SkipWhile(l => !l.StartsWith("scene")).Take(2));
            // Only two day labels are printed after the restart: the new match starts at 0, and 6
            // s is enough for one day.
            Assert.Equal(new[] { "Días: 0 / 5", "Días: 1 / 5" }, restarted.Where(l => l.StartsWith("Días")));
        }

        [Fact]
        public void WorldSphereShowsHeavenAndTreesInsideAndHellOutside()
        {
            // The preview is moved from (-25, -30) to (10, 0) and back before the press, so the
            // render hides and shows once each.
            string[] heaven = Play(Start + "click Santuario\nwait 3.1\nclick Santuario\nmouse -25 -30\nwait 0.1\nmouse 10 0\nwait 0.1\nmouse -25 -30\nwait 0.1\npress\nwait 0.1");
            string[] hell = More("key space\nclick Forja\nwait 3.1\nclick Forja\nmouse -20 -35\nwait 0.1\npress\nwait 0.1\n");

            Assert.Contains("TreeInsideRender shown", heaven);
            Assert.Null(GameObject.Find("TreeOutsideRender"));
            Assert.Equal(new[] { "SantuarioRender hidden", "SantuarioRender shown" }, heaven.Where(l => l.StartsWith("SantuarioRender")));
            Assert.Equal("ForjaRender hidden", hell.Last(l => l.StartsWith("ForjaRender")));
        }

        [Fact]
        public void EnvironmentTurnsByDirectionTimesSpeed()
        {
            Play("");
            Transform clouds = GameObject.Find("Clouds").transform;
            float before = clouds.rotation.eulerAngles.y;
            More("wait 1");

            // One second is 50 frames of 0.02 s; the clouds must turn 10 degrees in that time,
            // checked to 2 decimal places.
            Assert.Equal(before + 10, clouds.rotation.eulerAngles.y, 2);
        }

        [Fact]
        public void BuildingPausesResumesAndEndsByItsOwnCalls()
        {
            bool destroyed = false;
            Play(Start + PlaceSantuario(10, 0));
            StructureView santuario = Find<StructureView>("Santuario(Clone)");
            santuario.OnBuildingDestroyed += () => destroyed = true;

            // These calls bypass the UI and call the view directly; the first call pauses the
            // yields and the second resumes them.
            santuario.PauseUnPauseBuilding();
            string[] paused = More("wait 10");
            santuario.PauseUnPauseBuilding();
            string[] resumed = More("wait 5");
            santuario.DestroyBuilding();
            string[] ended = More("wait 10");

            // Ten paused seconds bring no yield, though the unpaused test gets one within 5 s.
            Assert.DoesNotContain(paused, l => l.StartsWith("Almas"));
            Assert.Contains("Almas: 10 / 50", resumed);
            Assert.True(destroyed);
            // After DestroyBuilding the event has fired and no further souls are added.
            Assert.DoesNotContain(ended, l => l.StartsWith("Almas"));
        }
    }
}
