// The control tutorials in the training round (its mentor's texts and hints advancing as the player moves and shoots),
// one for each scheme, and the joystick-and-button scheme's autoshoot.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test sets the game server's readySeconds to 1 and plays a training round with one
    /// control scheme.
    /// </summary>
    public class TutorialTests : MatchTest
    {
        public TutorialTests()
        {
            GameServerSettings["readySeconds"] = 1;
        }

        // The training round, played with the scheme (and autoshoot) the settings pick, until the local player is in it.
        private void Training(EGameControllsType scheme, bool autoshoot = false)
        {
            // Both settings are written before Play, so the round starts with that scheme and
            // autoshoot value.
            PlayerPrefsManager.SetInt(SettingsDataPrefsKeys.GameControllsType, (int)scheme, false, true);
            PlayerPrefsManager.SetInt(SettingsDataPrefsKeys.AutoShoot, autoshoot ? 1 : 0, false, true);
            Play(mode: EGameModeType.TutorialGame);
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
        }

        private static T Tutorial<T>() where T : GameControllsTutorialUIManager => Object.FindObjectOfType<T>();

        /// <summary>
        /// Task 11 reaches 1 after the first shot and task 12 counts destroyed obstacles, 2 after
        /// both.
        /// </summary>
        private static TaskData Task(int id) => TasksManager.GetTaskData(id);

        // A finger hint fades while the player moves.
        private static bool Fading(GameObject finger) => finger.GetComponent<TweenAlpha>() is TweenAlpha fade && fade.to == 0f;

        /// <summary>
        /// Keeps the part of the show output after the first "also: Tutorial" line, or an empty
        /// string if that line is absent.
        /// </summary>
        private string Mentor => Show().Split("also: Tutorial\n").Skip(1).FirstOrDefault() ?? string.Empty;

        [Fact]
        public void TheJoystickAndButtonTutorialTeachesMovingThenAimingAndShooting()
        {
            Training(EGameControllsType.JoystickButton);
            RunUntil(() => Mentor.Contains("\"Welcome, soldier!\""));
            JoystickButtonGameControlls scheme = Object.FindObjectOfType<JoystickButtonGameControlls>();
            // At the welcome text, both the movement stick and the abilities widget are still off.
            Assert.False(scheme.MovementGameInputControll.IsActive);
            Assert.False(AbilitiesUIWidget.Instance.gameObject.activeSelf);
            RunUntil(() => Mentor.Contains("\"Let's learn the controls\""), 20f);
            RunUntil(() => Mentor.Contains("\"Drag the left stick to move\""), 20f);

            Hold("MovementGameInputControll", new Vector2(0f, 100f), () => GameLogic.Instance.LocalPlayer.MapPosition.y > 11f);
            RunUntil(() => Mentor.Contains("\"Drag the right stick to aim\""), 20f);
            // The aim stick becomes active only once its text appears.
            Assert.True(scheme.AimGameInputControll.IsActive);

            // Holds the button until the first shot is counted and the circle text shows.
            Hold("shootButton", Vector2.zero, () => Task(11).currentValue == 1 && Mentor.Contains("\"Enemies in the circle are hit\""));
            RunUntil(() => Mentor.Contains("\"Shoot!\""), 20f);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AutoshootShootsATargetInRangeWithoutTheButtonWhichItLeavesUnregistered(bool autoshoot)
        {
            Training(EGameControllsType.JoystickButton, autoshoot);
            // The target is the first player in the world that is not the local one.
            PlayerController target = (PlayerController)GameLogic.Instance.worldController.MMOItemGameWorldObjects.Values.First(o => o is PlayerController p && !p.isMe);
            // With autoshoot off, the RunUntil that follows returns at once, so these three
            // seconds are the whole wait for a shot that must not come.
            Run(3f);
            RunUntil(() => !autoshoot || target.healthPoints < 100, 20f);
            Assert.Equal(autoshoot ? 1 : 0, Task(11).currentValue);
            Assert.Equal(autoshoot, target.healthPoints < 100);
            // With autoshoot on, the shoot button is missing from the saved default widget
            // positions; with it off, the button is there.
            Assert.Equal(!autoshoot, PlayerPrefsManager.GetString(WidgetsPositionSetuperPrefsKeys.DefaultWidgetsPositions, string.Empty, false).Contains("shootButton"));
        }

        [Fact]
        public void TheTwinSticksTutorialShowsTheAimFingerUntilAShotThenTheMoveFingerUntilAMove()
        {
            Training(EGameControllsType.Joysticks);
            JoysticksTutorialUIManager tutorial = Tutorial<JoysticksTutorialUIManager>();
            RunUntil(() => tutorial.fakeAimTutorialAnimation.gameObject.activeSelf);
            // The aim finger shows first. It goes after the first shot, and then the move finger's
            // animation plays.
            Assert.True(tutorial.AimFingerTutorialTweenerObject.activeSelf);

            Hold("AimGameInputControll", new Vector2(0f, 150f), () => Task(11).currentValue == 1);
            RunUntil(() => !tutorial.AimFingerTutorialTweenerObject.activeSelf);
            Assert.True(tutorial.MoveFingerTutorialSprite.GetComponent<Animation>().isPlaying);

            Hold("MovementGameInputControll", new Vector2(0f, 100f), () => GameLogic.Instance.LocalPlayer.MapPosition.y > 11f && Fading(tutorial.MoveFingerTutorialTweenerObject));
        }

        [Fact]
        public void TheStickAndTouchTutorialPointsAtTheObstaclesAndTeachesMovingOnceTheyAreDestroyed()
        {
            Training(EGameControllsType.JoystickTouch);
            JoystickTouchTutorialUIManager tutorial = Tutorial<JoystickTouchTutorialUIManager>();
            RunUntil(() => Mentor.Contains("\"Drag the right stick to aim\""));
            Assert.False(Object.FindObjectOfType<JoystickTouchGameControlls>().MovementGameInputControll.IsActive);
            Camera camera = GameLogic.Instance.cameraController.mCamera;
            // Sorting by GoId fixes which obstacle is [0] and which is [1].
            DestroyableObstacleController[] obstacles = Object.FindObjectsOfType<DestroyableObstacleController>().OrderBy(o => o.GoId).ToArray();
            // The finger stands on the obstacle lowest on the screen (0.4 of the screen's height above it, on the overlay's camera,
            // the main one).
            Transform finger = ((UISprite)typeof(TutorialUIManager).GetField("fingerTouchSprite", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TutorialUIManager.Instance)).transform;
            // Moves the finger's screen point down by 0.4 of the screen's height, then compares it
            // within 1 pixel to the obstacle lowest on the screen.
            Vector2 fingerOn = (Vector2)Camera.main.WorldToScreenPoint(finger.position) - new Vector2(0f, 0.4f * UnityEngine.Screen.height);
            Assert.True((fingerOn - obstacles.Select(o => (Vector2)camera.WorldToScreenPoint(o.transform.position)).OrderBy(p => p.y).First()).magnitude < 1f, fingerOn.ToString());
            // Holds a touch on the obstacle's screen position until it is destroyed.
            Hold((Vector2)camera.WorldToScreenPoint(obstacles[0].transform.position), Vector2.zero, () => obstacles[0].IsDestroyed);
            RunUntil(() => !Mentor.Contains("\"Drag the right stick to aim\""));
            Hold((Vector2)camera.WorldToScreenPoint(obstacles[1].transform.position), Vector2.zero, () => obstacles[1].IsDestroyed);
            Assert.Equal(2, Task(12).currentValue);
            RunUntil(() => Mentor.Contains("\"Drag the left stick to move\""));
            // A second later the move text is still shown, and the movement stick is active.
            Run(1f);
            Assert.Contains("\"Drag the left stick to move\"", Mentor);
            Assert.True(Object.FindObjectOfType<JoystickTouchGameControlls>().MovementGameInputControll.IsActive);

            // The round ends once the player passes y 11 and the move finger is fading.
            Hold("MovementGameInputControll", new Vector2(0f, 100f), () => GameLogic.Instance.LocalPlayer.MapPosition.y > 11f && Fading(tutorial.MoveFingerTutorialTweenerObject));
        }
    }
}
