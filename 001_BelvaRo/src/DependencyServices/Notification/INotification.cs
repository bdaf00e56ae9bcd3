namespace BelvaRo.DependencyServices.Notification
{
	#region INotification Services
	/// <summary>
	/// INotification services.
	/// </summary>
	public interface INotification
	{
        /// <summary>
        /// Registers the remote notification.
        /// </summary>
		void RegisterRemoteNotification();
        /// <summary>
        /// Locals the notification.
        /// </summary>
        /// <param name="Title">Title.</param>
        /// <param name="Message">Message.</param>
        /// <param name="NotifyNum">Notify number.</param>
        /// <param name="IsDwonload">If set to <c>true</c> is dwonload.</param>
        void LocalNotification(string Title, string Message, int NotifyNum, bool IsDwonload = false);
        /// <summary>
        /// Locals the notification.
        /// </summary>
        /// <param name="Title">Title.</param>
        /// <param name="Message">Message.</param>
        /// <param name="NotifyNum">Notify number.</param>
        /// <param name="URL">URL.</param>
        void LocalNotification(string Title, string Message, int NotifyNum, string URL);
        /// <summary>
        /// Cancels the local notification.
        /// </summary>
        /// <param name="NotifyNum">Notify number.</param>
        void CancelLocalNotification(int NotifyNum);
	}
	#endregion
}
