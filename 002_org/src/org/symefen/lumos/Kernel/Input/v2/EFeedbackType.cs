/*
 * Lists how an input element takes part in value feedback.
 */
namespace org.symefen.lumos.Kernel.Input.v2 {
    public enum EFeedbackType {
        None,
        Independent,
        Coupled,
    }
}
