namespace System.Management.Automation
{
    public partial class PSObjectDisposedException
    {
        private ErrorRecord _errorRecord;

        public PSObjectDisposedException(string objectName)
            : base(objectName)
        {
        }

        /// <summary>
        /// Made on first read: this exception as an invalid-operation error.
        /// </summary>
        public ErrorRecord ErrorRecord =>
            _errorRecord ??= new ErrorRecord(this, nameof(PSObjectDisposedException), ErrorCategory.InvalidOperation, null);
    }
}
