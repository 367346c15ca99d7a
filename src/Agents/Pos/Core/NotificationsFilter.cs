/*
 * Immutable filter for notifications by order and by notification type, holding order ids as
 * strings.
 */
using System;
using System.Linq;

namespace Agents.Pos.Core
{
	public class NotificationsFilter
	{
		public static NotificationsFilter Orders(Guid[] orderIds)
		{
			return new NotificationsFilter(orderIds, null);
		}

		public static NotificationsFilter Types(int[] notificationTypes)
		{
			return new NotificationsFilter(new Guid[0], notificationTypes);
		}

		public static NotificationsFilter OrdersAndTypes(Guid[] orderIds, int[] notificationTypes)
		{
			return new NotificationsFilter(orderIds, notificationTypes);
		}

		public static NotificationsFilter Empty => new NotificationsFilter(new Guid[0], new int[0]);

		public NotificationsFilter(Guid[] orderIds, int[] notificationTypes)
		{
			// orderIds must not be null, because Select throws on null. Orders passes null
			// notification types while Types and Empty pass empty arrays, so callers may see
			// either.
			OrderIds = orderIds.Select(o => o.ToString()).ToArray();
			NotificationTypes = notificationTypes;
		}

		public string[] OrderIds { get; }

		public int[] NotificationTypes { get; }
	}
}
