/*
 * Pressing b with Bullet_time switches between slowed time, with the fixed step scaled down to
 * match, and normal time. It plays one clip when slowing and the other when restoring. The second
 * test expects a time scale that Bullet_time did not set to be kept.
 */
using UnityEngine;
using Xunit;

public class BulletTimeTests {
	[Fact]
	public void J22_BulletTimeSlowsAndRestoresTime() {
		Bullet_time bullet = null;
		Play.Level(() => {
			bullet = Play.Add<Bullet_time>("Player");
			bullet.gameObject.AddComponent<AudioSource>();
			bullet.bulletsound = new AudioClip { name = "slow" };
			bullet.bulletsounds = new AudioClip { name = "back" };
		});
		Engine.Frame();

		Play.Press("b");
		Assert.Equal(0.2f, Time.timeScale);
		// 0.004 is the 0.02 fixed step times the 0.2 scale, compared to five decimals because the
		// product is a float.
		Assert.Equal(0.004f, Time.fixedDeltaTime, 5);
		Assert.Equal("slow", bullet.audio.Played[0].name);

		Play.Press("b");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime, 5);
		Assert.Equal("back", bullet.audio.Played[1].name);
	}

	[Fact]
	public void BulletTimeLeavesAnotherTimeScaleAlone() {
		Play.Level(() => Play.Add<Bullet_time>("Player").gameObject.AddComponent<AudioSource>());
		Time.timeScale = 0.5f;
		Play.Press("b");
		Assert.Equal(0.5f, Time.timeScale);
		// 0.01 is 0.02 × 0.5, so the fixed step follows the scale that was left in place.
		Assert.Equal(0.01f, Time.fixedDeltaTime, 5);
	}
}
