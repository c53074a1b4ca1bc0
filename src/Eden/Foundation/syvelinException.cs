/*
 * An exception that carries an EError code alongside its message, read back through errorNumber;
 * the message defaults to empty.
 */
using System;

namespace syvelin {
    public class syvelinException : Exception {
        private EError    _errorNumber;

        public syvelinException(EError errorNumber, string message = "") : base(message) {
            _errorNumber = errorNumber;
        }

        public EError     errorNumber {
            get {
                return _errorNumber;
            }
        }
    }
}
