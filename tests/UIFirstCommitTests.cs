// Rules of first-commit UI code that builds on the toolkit stand-ins.
using System.Collections.Generic;
using Extensions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A 200 x 100 rect, centred, so its edges lie 100 and 50 from its position.
    /// </summary>
    public class RectTransformExtTests : EngineTest
    {
        private readonly RectTransform rect;

        // A 200 x 100 rect at (50, 0) in a parent placed at (1000, 0).
        public RectTransformExtTests()
        {
            var parent = new GameObject("Parent", typeof(RectTransform));
            parent.transform.position = new Vector3(1000f, 0f, 0f);
            rect = (RectTransform)new GameObject("Rect", typeof(RectTransform)).transform;
            rect.SetParent(parent.transform, false);
            rect.sizeDelta = new Vector2(200f, 100f);
            rect.localPosition = new Vector3(50f, 0f, 0f);
        }

        /// <summary>
        /// Compares vectors with a tolerance of 1e-3 on the length of their difference, and reports
        /// both values on failure.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

        [Fact]
        public void BoundsAreInTheParentsSpaceOrTheGivenOne()
        {
            // With no argument, the bounds are in the parent's space: the centre is the local
            // position (50, 0).
            Bounds b = rect.GetBounds();
            Near(new Vector3(50f, 0f, 0f), b.center);
            Near(new Vector3(200f, 100f, 0f), b.size);
            var other = (RectTransform)new GameObject("Other", typeof(RectTransform)).transform;
            other.position = new Vector3(1000f, 40f, 0f);
            // The rect's world centre (1050, 0), seen from (1000, 40), lies at (50, -40).
            Near(new Vector3(50f, -40f, 0f), rect.GetBounds(other).center);
        }

        /// <summary>
        /// 1000 from the parent plus 50 local gives a world centre at x 1050.
        /// </summary>
        [Fact]
        public void GlobalBoundsStayInWorldSpace() => Near(new Vector3(1050f, 0f, 0f), rect.GetGlobalBounds().center);

        [Fact]
        public void ARotatedRectGivesTheBoxAroundItsCorners()
        {
            rect.localRotation = Quaternion.Euler(0f, 0f, 90f);
            // A 90-degree turn swaps the box around the corners to 100 x 200.
            Near(new Vector3(100f, 200f, 0f), rect.GetBounds().size);
        }
    }

    public class UIAnchor2DTests : EngineTest
    {
        // The container's widget is centred at (100, 50); the anchored object starts at (7, 9, 3).
        [Theory]
        [InlineData(true, true, 100f, 50f)]
        [InlineData(false, true, 7f, 50f)]
        [InlineData(true, false, 100f, 9f)]
        public void OnlyTheEnabledAxesFollowAndDepthStays(bool x, bool y, float expectedX, float expectedY)
        {
            var container = new GameObject("Container").AddComponent<UIWidget>();
            container.transform.localPosition = new Vector3(100f, 50f, 0f);
            var go = new GameObject("Anchored");
            go.transform.localPosition = new Vector3(7f, 9f, 3f);
            var anchor = go.AddComponent<UIAnchor2D>();
            anchor.container = container.gameObject;
            anchor.anchorX = x;
            anchor.anchorY = y;
            // Update is called directly, so the anchor is applied once, without waiting for a
            // frame.
            anchor.Update();
            // Axes that are switched off keep 7 or 9, and z keeps 3 in every case.
            Assert.Equal(new Vector3(expectedX, expectedY, 3f), go.transform.localPosition);
        }
    }

    public class UISpriteProtectedAlphaTests : EngineTest
    {
        [Fact]
        public void TheAlphaAtAwakeScalesEveryLaterWrite()
        {
            var go = new GameObject("Sprite");
            // Inactive, so the alpha written next is set before Awake runs.
            go.SetActive(false);
            var sprite = go.AddComponent<UISpriteProtectedAlpha>();
            sprite.alpha = 0.5f;
            // Activation runs Awake, which keeps 0.5 as the factor for later writes.
            go.SetActive(true);
            sprite.alpha = 0.8f;
            // 0.8 x 0.5 = 0.4.
            Assert.Equal(0.4f, sprite.alpha, 4);
            sprite.alpha = sprite.alpha;
            // Writing back the value read scales it again: 0.4 x 0.5 = 0.2.
            Assert.Equal(0.2f, sprite.alpha, 4);
        }
    }

    public class UIButtonExtensionsTests : EngineTest
    {
        /// <summary>
        /// Creates a named child with worldPositionStays false, so the child's local placement
        /// starts at the origin under the parent.
        /// </summary>
        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void GetSizeSetsUpAButtonNotYetAwakeAndMeasuresItsTweenTarget()
        {
            var go = new GameObject("Button");
            go.SetActive(false);
            var button = go.AddComponent<UIButton>();
            // An inactive object has not had Awake run, so its setup has not happened yet.
            Assert.False(button.mInitDone);
            button.GetSize();
            Assert.True(button.mInitDone);
            // GetSize completes the setup itself, and the tween target defaults to the button's
            // own object.
            Assert.Equal(go, button.tweenTarget);

            go.SetActive(true);
            Child<UISprite>(go, "Wide").SetDimensions(1000, 10);
            button.tweenTarget = Child<UISprite>(go, "Background").gameObject;
            button.tweenTarget.GetComponent<UISprite>().SetDimensions(240, 80);
            // The size comes from the tween target's sprite, 240 x 80, not from the wider 1000 x
            // 10 child.
            Assert.Equal(new Vector2(240f, 80f), button.GetSize());
        }

        // A 200-wide first sprite, an icon 30 wide at x = 10, an offset of 5, the default 80 % fill.
        [Theory]
        [InlineData(true, -15f, 120)]
        [InlineData(false, 5f, 160)]
        public void TheLabelTakesTheSpriteWidthShareLessTheIcon(bool iconShown, float expectedX, int expectedWidth)
        {
            // With the icon hidden, the label sits at the offset 5 and takes 80 % of 200, which is
            // 160; a shown icon narrows it to 120 and moves it to x -15.
            var button = new GameObject("Button").AddComponent<UIButton>();
            Child<UISprite>(button.gameObject, "Background").SetDimensions(200, 50);
            var label = Child<UILabel>(button.gameObject, "Label");
            var icon = Child<UIWidget>(button.gameObject, "Icon");
            icon.width = 30;
            icon.transform.localPosition = new Vector3(10f, 0f, 0f);
            icon.gameObject.SetActive(iconShown);
            button.AlignLabelWithIcon(label, icon, 5f);
            Assert.Equal(expectedX, label.transform.localPosition.x);
            Assert.Equal(expectedWidth, label.width);
        }
    }

    public class BaseGamePopupMessageUIControllerTests : EngineTest
    {
        [Fact]
        public void OnlyTheLongestTweenCarriesTheCallbackAndOldOnesAreDropped()
        {
            // The short tween ends at 0.1 + 0.2 = 0.3 s and the long one at 0.5 s.
            var popup = new GameObject("Popup").AddComponent<BaseGamePopupMessageUIController>();
            var shortTween = new GameObject("Short").AddComponent<TweenScale>();
            shortTween.delay = 0.1f; shortTween.duration = 0.2f;
            var longTween = new GameObject("Long").AddComponent<TweenAlpha>();
            longTween.duration = 0.5f;
            int old = 0, done = 0;
            shortTween.onFinished.Add(new EventDelegate(() => old++));
            popup.tweeners = new List<UITweener> { shortTween, longTween };

            popup.Show(new BaseGamePopupMessageData(), new EventDelegate(() => done++));
            // Show clears the short tween's existing finish handlers.
            Assert.Empty(shortTween.onFinished);
            Run(0.4f);
            Assert.Equal(0, done);
            Run(0.3f);
            // Done is still 0 at 0.4 s and is 1 at 0.7 s, so the callback rides on the 0.5 s tween
            // and fires once.
            Assert.Equal(1, done);
            Assert.Equal(0, old);

            var medal = new GameObject("Medal").AddComponent<AchievementGamePopupMessageUIController>();
            medal.Show(new AchievementGamePopupMessageData { achievementType = EGameMedalsType.MostKillerMedal });
            // The medal type picks the text shown on the popup's label.
            Assert.Equal("Most kills", medal.GetComponentInChildren<UILabel>().text);
        }
    }

    public class UIDividingProgressBarCellTests : EngineTest
    {
        private readonly UIDividingProgressBarCell cell;

        public UIDividingProgressBarCellTests() => cell = new GameObject("Cell").AddComponent<UIDividingProgressBarCell>();

        /// <summary>
        /// Finds a child whose name matches the given one.
        /// </summary>
        private GameObject Part(string field) => cell.transform.Find(field).gameObject;

        [Fact]
        public void AFullCellShowsTheCompleteSpriteInsteadOfTheFill()
        {
            // Any value of 1 or more counts as full, so 1.5 shows the complete sprite.
            cell.SetValue(1.5f);
            Assert.True(Part("fillCompleteUIWidget").activeSelf);
            Assert.False(Part("fillUIWidget").activeSelf);
            cell.SetValue(0.25f);
            Assert.False(Part("fillCompleteUIWidget").activeSelf);
            Assert.True(Part("fillUIWidget").activeSelf);
            Assert.Equal(0.25f, Part("cellUIProgressBar").GetComponent<UIProgressBar>().value);
        }

        [Fact]
        public void SizesAreFlooredToWholeUnitsAndTheFillsShareOne()
        {
            // The fill is made transparent first, to check that setup makes it opaque again.
            Part("fillUIWidget").GetComponent<UIWidget>().alpha = 0f;
            cell.SetupCell(new Vector2(100.9f, 20.2f), new Vector2(50.7f, 10.9f));
            // 100.9 x 20.2 is floored to 100 x 20.
            Assert.Equal(new Vector2(100f, 20f), Part("bgUIWidget").GetComponent<UIWidget>().localSize);
            foreach (string fill in new[] { "fillUIWidget", "fillCompleteUIWidget", "fillEmptyUIWidget" })
            {
                UIWidget w = Part(fill).GetComponent<UIWidget>();
                // Each of the three fills takes the second size, floored from 50.7 x 10.9 to 50 x
                // 10.
                Assert.Equal(new Vector2(50f, 10f), w.localSize);
                Assert.Equal(1f, w.alpha);
            }
        }
    }
}
