/*
 * Names three graph node kinds with fixed integer values.
 */
namespace Demo1 {
    public enum GraphNodeKind {
        Action = 0,
        Start = 1,
        Stop = 2,
    }
}
