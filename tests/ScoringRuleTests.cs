using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The scoring rules the station stop and the debriefing rest on.</summary>
public class ScoringRuleTests : GameTest {
	static int Private(object o, string field) {
		return (int)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	[Fact]
	public void PenaltyTotalsWeighEachFault() {
		PenaltyManager p = new GameObject("penalties").AddComponent<PenaltyManager>();
		p.Initialize();
		p.setPenalty(1);
		p.setPenalty(3);
		p.setPenalty(3);
		Assert.Equal(50, p.totalPenalty);
		p.setPenalty(2);
		p.setPenalty(4);
		p.setPenalty(9);
		Assert.Equal(120, p.totalPenalty);
		Assert.Equal(new[] { 1, 1, 2, 1 }, new[] { p.signalP, p.stationP, p.speedP, p.brakeP });
	}

	[Theory]
	[InlineData(2.5f, 98, 1)]
	[InlineData(7.4f, 93, 2)]
	[InlineData(14.9f, 86, 3)]
	public void AccuracyBandsFollowTheStopDistance(float distance, int accuracy, int score) {
		CompletionManager c = new GameObject("completion").AddComponent<CompletionManager>();
		c.Initialize();
		Game.stCount = 3;
		Game.stationDistance = distance;
		c.accuracyCheck();
		Assert.Equal(accuracy, c.accuracy[3]);
		Assert.Equal(score, Private(c, "accuracyScore"));
	}

	[Theory]
	[InlineData(150f, 0, 1)]
	[InlineData(35f, 75, 1)]
	[InlineData(25f, 85, 2)]
	[InlineData(15f, 95, 3)]
	[InlineData(5f, 95, 4)]
	[InlineData(-5f, 85, 5)]
	[InlineData(-30f, 60, 5)]
	[InlineData(-120f, 0, 5)]
	public void TimelinessBandsPunishEarlyAndLate(float timeLeft, int timeliness, int score) {
		GameObject managers = new GameObject("managers");
		CompletionManager c = managers.AddComponent<CompletionManager>();
		Game.timingManager = managers.AddComponent<TimingManager>();
		c.Initialize();
		Game.stCount = 2;
		Game.timingManager.timeLeft = timeLeft;
		c.timeliCheck();
		Assert.Equal(timeliness, c.timeliness[2]);
		Assert.Equal(score, Private(c, "timelinessScore"));
	}

	[Fact]
	public void RemapGuardsAnEmptyMeter() {
		Assert.Equal(0.01f, MenuScript.Remap(120, 0, 0, 0f, 1f));
		Assert.Equal(0.5f, MenuScript.Remap(200, 0, 400, 0f, 1f));
	}
}
