using System;
using CodeStage.AntiCheat.ObscuredTypes;

// The scheduling half of LocalNotificationManager: the energy-full and the day-1/2/3 retention notifications.
public partial class LocalNotificationManager
{
	// At the time the fuel will be full: one fuel every energyRefillTime minutes from LastFuelTime
	// (the refill timer; "0" while full, so it starts now), as maingamescript's checkFuelTimer counts it.
	public void ScheduleLocalNotificationForEnergy()
	{
		int missingFuel = maingamescript.MAX_FUEL_COUNT - maingamescript.fuelCount;
		if(missingFuel <= 0)
			return;

		DateTime timerStart = DateTime.UtcNow;
		string lastFuelTime = ObscuredPrefs.GetString("LastFuelTime");
		if(lastFuelTime.Length > 1)
			timerStart = DateTime.FromBinary(Convert.ToInt64(lastFuelTime));

		DateTime fullTime = timerStart.AddMinutes(missingFuel * maingamescript.energyRefillTime);
		long secondsFromNow = (long)Math.Ceiling((fullTime - DateTime.UtcNow).TotalSeconds);
		if(secondsFromNow <= 0)
			return;

		DebugUtility.Log("Energy notification in " + secondsFromNow + " s");
		ScheduleAndroidLocalNotification((int)AndroidLocalNotification.eLocalNotificationEnergyFill, secondsFromNow, "Energy full", "Your energy is full. Come back and fight!");
	}

	public void ScheduleLocalNotificationForRetention()
	{
		const long day = 24 * 60 * 60;
		ScheduleAndroidLocalNotification((int)AndroidLocalNotification.eLocalNotificationRetentionDay1, day, "Sultan", "Your next opponent is waiting. Step into the ring!");
		ScheduleAndroidLocalNotification((int)AndroidLocalNotification.eLocalNotificationRetentionDay2, 2 * day, "Sultan", "The crowd misses you. Come back and fight!");
		ScheduleAndroidLocalNotification((int)AndroidLocalNotification.eLocalNotificationRetentionDay3, 3 * day, "Sultan", "Your title is at stake. Defend it now!");
	}
}
