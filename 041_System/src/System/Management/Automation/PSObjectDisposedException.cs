namespace System.Management.Automation
{
    /// <summary>
    /// Exception raised when a disposed object is used; it carries an error record.
    /// </summary>
    [Serializable]
    public partial class PSObjectDisposedException : ObjectDisposedException, IContainsErrorRecord
    {
        /// <summary>
        /// Serializes the exception data.
        /// </summary>
        /// <param name="info">
        /// SerializationInfo.
        /// </param>
        /// <param name="context">
        /// StreamingContext.
        /// </param>
        public override void GetObjectData(
           System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
        {
            // A null info fails here with the parameter named, before any base serialization runs.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Adding the base exception's state after the null check keeps the message and object
            // name available when the exception is rebuilt on the other side.
            base.GetObjectData(info, context);
        }
    }
}
