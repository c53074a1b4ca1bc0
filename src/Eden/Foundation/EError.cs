/*
 * General result codes; Failed is the code given to syvelinException.
 */
namespace syvelin {
    public enum EError {
        None,
        Success,
        Failed,
        InvalidPointer,
        NotImplemented
    }
}
