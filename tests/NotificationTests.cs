/*
 * Checks push registration and local notifications: the registration id reaching the test server,
 * a delivered push being logged, and the notifications set when the app pauses or quits and
 * cleared when it resumes.
 */
using System.Collections.Generic;
using System.Linq;
using com.ZaldaLia.KayKay.AndroidLocalNotification;
using UnityEngine;
using Xunit;

public class NotificationTests
{
	[Fact]
	public void TheGcmIdReachesTheServerOnceAndAPushIsHandled()
	{
		// Within two seconds the token map holds exactly the registration id. After 2.5 more
		// seconds it still has one entry, so the id is not sent twice.
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			EngineHost.Run(2f);
			Assert.Equal(new[] { Prime31.GoogleCloudMessaging.RegistrationId }, server.PushTokens.Values);
			Prime31.GoogleCloudMessaging.DeliverPush(new Dictionary<string, object> { { "notifyId", 101 }, { "message", "Energy is full" } });
			EngineHost.Run(0.5f);
			Assert.Contains("Key: notifyId Value: 101", EngineHost.Logs);
			EngineHost.Run(2f);
			Assert.Single(server.PushTokens);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void PauseSetsTheEnergyAndRetentionNotificationsAndResumeCancelsThem()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(1f);
			TestGame.Find<maingamescript>("mainobj").consumeFuel(3);
			EngineHost.Frame();
			EngineHost.Pause(true);
			// After 3 fuel are spent, pausing schedules id 1 (the energy notice) due in 29 to 30
			// minutes, and ids 2 to 4 at one, two and three days in milliseconds. Resuming clears
			// them all.
			Assert.Equal(new[] { 1, 2, 3, 4 }, UnityNotificationManager.Scheduled.Keys.OrderBy(id => id));
			Assert.InRange(UnityNotificationManager.Scheduled[1].delayMs / 1000, 29 * 60, 30 * 60);
			Assert.Equal(new long[] { 86400000, 172800000, 259200000 }, new[] { 2, 3, 4 }.Select(id => UnityNotificationManager.Scheduled[id].delayMs));
			EngineHost.Pause(false);
			Assert.Empty(UnityNotificationManager.Scheduled);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void WithFullEnergyOnlyTheRetentionNotificationsAreSet()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(1f);
			// With fuel full, quitting sets only the three retention ids.
			EngineHost.Quit();
			Assert.Equal(new[] { 2, 3, 4 }, UnityNotificationManager.Scheduled.Keys.OrderBy(id => id));
		}
	}
}
