/*
 * Checks value semantics of the shared geometry and annotation primitives: JSON round-tripping,
 * equality and rectangle edge math.
 */
using Newtonsoft.Json;
using Wellevia.Platform.Contracts.Profiles.v2;
using Wellevia.Shared.Primitives;
using Xunit;

namespace Wellevia.Tests.Shared
{
    public class PrimitivesTests
    {
        [Fact]
        public void AnnotationTransformSurvivesJsonRoundTrip()
        {
            var model = new AnnotationV2Model
            {
                Id = "a1",
                Transformation = new Matrix(2, 0, 10, 0, 3, 20, 0, 0, 1),
                AnnotationAction = new AnnotationAction(AnnotationActionType.NavigateToPage, "4"),
                CanvasSize = new Size(800, 600),
            };

            // Serialising and deserialising through Json.NET must give back values equal to the
            // originals, field for field.
            var back = JsonConvert.DeserializeObject<AnnotationV2Model>(JsonConvert.SerializeObject(model));

            Assert.Equal(model.Transformation, back.Transformation);
            Assert.Equal(model.AnnotationAction, back.AnnotationAction);
            Assert.Equal(model.CanvasSize, back.CanvasSize);
        }

        [Fact]
        public void ColorsDifferingOnlyInAlphaAreNotEqual()
        {
            // Equality compares all four channels, so Black must match an explicit alpha of 255.
            Assert.Equal(Color.Black, new Color(0, 0, 0, 255));
            Assert.NotEqual(Color.Black, Color.Transparent);
        }

        [Fact]
        public void RectKeepsUnorderedEdges()
        {
            // The edges are kept as given: width is 10 − 30 = −20 and MidX is (30 + 10) / 2 = 20.
            var rect = new Rect(30, 0, 10, 5);

            Assert.Equal(-20, rect.Width);
            Assert.Equal(20, rect.MidX);
            // Zero width alone does not make a rect empty when height is 5.
            Assert.False(new Rect(0, 0, 0, 5).IsEmpty);
            // Equal edges on both axes give zero width and height, which counts as empty.
            Assert.True(new Rect(4, 4, 4, 4).IsEmpty);
        }
    }
}
