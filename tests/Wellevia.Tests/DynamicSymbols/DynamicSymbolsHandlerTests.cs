/*
 * Checks the paths that DynamicSymbolsHandler builds for drags. CreateHandler fixes every setting
 * the assertions use: a 30° arrow angle, 10-long heads, 8-long bracket edges and a default slur
 * height of 10, at scale 1 with stroke width 2. Draw runs Start, then Update, then GetPaths, the
 * sequence a pointer drag goes through, and expects exactly one path. Each test then reads points
 * or cubic control points back from that path and compares them with hand-worked geometry.
 */
using System;
using System.Linq;
using Wellevia.DynamicSymbols;
using Wellevia.DynamicSymbols.Models;
using Xunit;

namespace Wellevia.Tests.DynamicSymbols
{
    public class DynamicSymbolsHandlerTests
    {
        private static DynamicSymbolsHandler CreateHandler()
        {
            var settings = new Settings.Builder()
                .SetArrowAngle(30)
                .SetHeadLength(10)
                .SetBracketEdgeLength(8)
                .SetDefaultSlurHeight(10)
                .SetSlurDefaultRange(200)
                .SetSlurFuncCoefficient(0.5f)
                .SetMinSlurHeightMultiplier(0.5f)
                .SetMaxSlurHeightMultiplier(2)
                .SetSlurPullCoefficient(0.25f)
                .Build();

            return new DynamicSymbolsHandler(settings) { Scale = 1, StrokeWidth = 2, Color = Color.Black };
        }

        private static Path Draw(DynamicSymbolsHandler handler, DynamicSymbolType type, Point start, Point end)
        {
            handler.Start(type, start);
            handler.Update(end);
            return handler.GetPaths().Single();
        }

        [Fact]
        public void ArrowHeadBarbsLeaveTheTipAtArrowAngle()
        {
            var path = Draw(CreateHandler(), DynamicSymbolType.Arrow, new Point(0, 0), new Point(100, 0));

            var points = path.Points;
            Assert.Equal(100, points[1].X);
            // Points 2 and 5 are the two barbs. Sorting by Y keeps the check independent of which
            // side is drawn first.
            var barbs = new[] { points[2], points[5] }.OrderBy(p => p.Y).ToArray();
            // Each barb sits a head length back at 30° off the shaft. So x = 100 − 10·cos 30° ≈
            // 91.340, and y = ±10·sin 30° = ±5.
            Assert.Equal(100 - 10 * Math.Cos(Math.PI / 6), barbs[0].X, 3);
            Assert.Equal(-5, barbs[0].Y, 3);
            Assert.Equal(5, barbs[1].Y, 3);
        }

        [Fact]
        public void SlurLiesFlatAndPeaksAtSettingsHeightOrRadiusArc()
        {
            var handler = CreateHandler();
            // The pointer ends 50 lower than the start, yet the cubic ends at y 100, level with
            // the start.
            var path = Draw(handler, DynamicSymbolType.Slur, new Point(0, 100), new Point(200, 150));

            var cubic = path.Segments.Single().Cubic.Value;
            Assert.Equal(100, cubic.End.Y);
            // 90 is the start's y of 100 minus the default slur height of 10, so the slur bows
            // upward on screen.
            Assert.Equal(90, MidY(cubic), 3);

            // A radius of half the chord gives a half circle, bowing up by 100.
            handler.Radius = 100;
            // GetPaths reflects the new Radius straight away, without another Update.
            Assert.Equal(0, MidY(handler.GetPaths().Single().Segments.Single().Cubic.Value), 3);
        }

        /// <summary>
        /// Gives the cubic's y at t = ½: (P0 + 3·P1 + 3·P2 + P3) / 8.
        /// </summary>
        private static float MidY(Cubic cubic)
        {
            return (cubic.Start.Y + 3 * cubic.FirstControl.Y + 3 * cubic.SecondControl.Y + cubic.End.Y) / 8;
        }

        [Fact]
        public void BracketEdgesTurnToThePointersSide()
        {
            var handler = CreateHandler();

            // The pointer is at x 60, right of the start. The spine stays at x 50, and both 8-long
            // edges point right to 58. The last point takes the pointer's y of 100.
            var right = Draw(handler, DynamicSymbolType.Bracket, new Point(50, 0), new Point(60, 100)).Points;
            Assert.Equal(new[] { 58f, 50, 50, 58 }, new[] { right[0].X, right[1].X, right[3].X, right[5].X });
            Assert.Equal(100, right[5].Y);

            // With the pointer left of the start, the edges turn to 50 − 8 = 42.
            var left = Draw(handler, DynamicSymbolType.Bracket, new Point(50, 0), new Point(40, 100)).Points;
            Assert.Equal(42, left[0].X);
        }

        [Fact]
        public void StrokeWidthFollowsOnlySymbolsNotBoundToOneAxis()
        {
            var handler = CreateHandler();

            // A Line keeps the width it started with, so setting 6 afterwards still leaves 2. A
            // Loudness symbol picks up the later 9.
            handler.Start(DynamicSymbolType.Line, new Point(0, 0));
            handler.StrokeWidth = 6;
            Assert.Equal(2, handler.GetPaths().Single().StrokeWidth);

            handler.Start(DynamicSymbolType.Loudness, new Point(0, 0));
            handler.StrokeWidth = 9;
            Assert.Equal(9, handler.GetPaths().Single().StrokeWidth);
        }
    }
}
