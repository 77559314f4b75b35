using System;
using System.Windows.Input;
using STUICore.Notification;

namespace STUIViewModels.Implementation.Notification
{
	/// <summary>
	/// Display data for one notification card in the list.
	/// </summary>
	public class NotifDescription
	{
		/// <summary>
		/// Notification title
		/// </summary>
		public string TitleLabel { get; set; }

		/// <summary>
		/// Notification descrition
		/// </summary>
		public string DescripLabel { get; set; }

		/// <summary>
		/// Text on Notification's button
		/// </summary>
		public string BtnLabel { get; set; }

		/// <summary>
		/// Button Handler
		/// </summary>
		public ICommand BtnCommand { get; set; }

		/// <summary>
		/// Flags whether there's a button
		/// </summary>
		public bool HasCommand { get; set; }

		/// <summary>
		/// Notification creation date time
		/// </summary>
		public DateTime CreationDate { get; set; }

		/// <summary>
		/// Notification criticality
		/// </summary>
		public CriticalityEnum Criticality { get; set; }

		/// <summary>
		/// Notification's delete button command
		/// </summary>
		public ICommand DeleteCommand { get; set; }

		/// <summary>
		/// Notification ID
		/// </summary>
		public int NotificationID { get; set; }

		/// <summary>
		/// Type of the notification; NotificationMainViewModel keys its builder dictionary by this
		/// value.
		/// </summary>
		public NotificationType NotifType { get; set; }
	}
}
