// The start (issue 2): the Menu's persistent managers keep careers across a restart; a match's
// settings and a car's packet survive their wire forms.
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void CareerProfileSurvivesQuitAndReload()
	{
		Game.Start("Menu");
		int slot = CareerManager.Instance.New("Ann");
		CareerManager.Instance[slot].race = 1;
		Game.Restart("Menu");
		// The profile was made before the restart, so these checks pass only if careers are read
		// back after it.
		Assert.True(CareerManager.Instance.Valid(slot));
		Assert.Equal("Ann", CareerManager.Instance[slot].name);
		Assert.Equal(1, CareerManager.Instance[slot].race);
		Assert.Contains(CareerManager.Instance[slot].points, p => p.name == "Ann");
	}

	[Fact]
	public void MatchSettingsSurviveTheirMask()
	{
		MatchTracker.MatchData data = MatchTracker.MatchData.FromMask(new MatchTracker.MatchData(1, 0, 5).BuildMask());
		// Track 1, no AI racers and 5 laps must come back from the mask as the same three bytes.
		Assert.Equal(new byte[] { 1, 0, 5 }, new[] { data.track, data.airacers, data.laps });
	}

	[Fact]
	public void CarPacketSurvivesItsStringForm()
	{
		string wire = "1.5:1.00:2.00:3.00:0.00:0.71:0.00:0.71:4.00:0.00:-1.00:0.00:0.50:0.00:1.00:-0.25:0.00";
		Racer.Packet packet = Racer.Packet.DeserialiseFromString(wire);
		Assert.Equal(new Vector3(1, 2, 3), packet.position);
		Assert.Equal(-0.25f, packet.steer);
		// Serialising the parsed packet must give back the very same text, so each field's number
		// format has to match character for character.
		Assert.Equal(wire, Racer.Packet.SerialiseToString(packet));
	}
}
