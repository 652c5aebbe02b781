/*
 * Screen orientation, with Unknown first, so a default value is Unknown.
 */
namespace KdaViewer {
    public enum Orientation {
        Unknown,
        Portrait,
        Landscape
    }
}
