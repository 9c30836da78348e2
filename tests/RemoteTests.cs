/*
 * Checks that each monster's client copy mirrors its master copy through the stage's mirrored
 * pairs. Pair builds both copies and a camera shake, activates the stage and hands back both
 * monster components, keeping the pair in copies for the helpers. HuntFrames advances the hunt
 * loop, and the tests treat each hunt frame as one packet from master to client. The six
 * per-monster tests each run the shared Follows and Dies checks around their own state checks. The
 * last test swaps which copy holds control and checks that a fallen master copy is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RemoteTests : Scene
{
	/// <summary>
	/// Master and client objects of the current pair. Pair must run before Follows, Dies or Sound,
	/// because they all read this field.
	/// </summary>
	Stage.Copies copies;
	/// <summary>
	/// A positive shake_check_time on this shake shows that an attack shook the camera.
	/// </summary>
	Camera_Shake shake;

	/// <summary>
	/// T is the monster component looked up on both copies, and TRemote is the remote component
	/// handed to stage.Mirrored. The master's component is returned and the client's comes back
	/// through client.
	/// </summary>
	T Pair<T, TRemote>(Func<string, Vector3, MonoBehaviour> build, out T client) where T : MonoBehaviour where TRemote : MonoBehaviour, new()
	{
		copies = stage.Mirrored<TRemote>("Monster", Vector3.zero, build);
		shake = stage.CameraShake();
		stage.Activate();
		client = copies.client.GetComponent<T>();
		return copies.master.GetComponent<T>();
	}

	void HuntFrames(float seconds)
	{
		// Math.Max keeps at least one frame, so HuntFrames(0) runs exactly one 1/60 s hunt frame.
		// For example, 1.2 seconds rounds to 72 frames.
		for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++)
			stage.HuntFrame(1 / 60f);
	}

	AudioSource client_audio { get { return copies.client.GetComponent<AudioSource>(); } }
	/// <summary>
	/// Names the clip only while it is playing, so "none" means the client copy is silent.
	/// </summary>
	string Sound() { return client_audio.isPlaying ? client_audio.clip.name : "none"; }

	// The first packet snaps the client copy to the master's pose and later ones ease it there; a
	// drop in health after the first packet bleeds on the client.
	void Follows(Action hurt)
	{
		copies.master.transform.position = new Vector3(5, 0, 0);
		HuntFrames(0);
		Assert.Equal(5f, copies.client.transform.position.x);
		Assert.Equal(0, CountBlood());
		copies.master.transform.position = new Vector3(10, 0, 0);
		hurt();
		// Discards any blood spawned by hurting the master, so the count below sees only the
		// client's bleed.
		CountBlood();
		HuntFrames(0);
		// The bounds exclude both the old x of 5 and the target of 10, so the copy has moved only
		// part of the way.
		Assert.InRange(copies.client.transform.position.x, 5.01f, 9.99f);
		Assert.Equal(1, CountBlood());
	}

	// The death state marks the client's body, and later packets are ignored.
	void Dies(dynamic master, dynamic client, Action die, Action revive)
	{
		die();
		HuntFrames(0);
		Assert.Equal(("Ragdoll", LayerMask.NameToLayer("Ragdoll_No_Eat")), (copies.client.tag, copies.client.layer));
		// Health is read after death. Resetting the master's health to 100 and returning it to a
		// living state must leave this value unchanged. dynamic lets one helper handle every
		// monster type.
		float health = client.health;
		revive();
		master.health = 100f;
		HuntFrames(0);
		Assert.Equal(health, (float)client.health);
	}

	[Fact]
	public void Werewolf_client_mirrors_the_master_and_plays_each_state_sound_once()
	{
		// Declares both locals in one statement, and Pair fills client through its out parameter.
		Attack_Animals_Werewolf client, master = Pair<Attack_Animals_Werewolf, Attack_Animals_Werewolf_Remote>(stage.Werewolf, out client);
		Follows(() => stage.Hit(copies, 40));
		// The timers are compared with the master's own values, so they must arrive unchanged.
		// Health is checked against a fixed 73 after the hit of 40.
		Assert.Equal((73f, Monster_States_Werewolf.Idle, master.check_time, master.protection_check_time), (client.health, client.monster_States, client.check_time, client.protection_check_time));
		Assert.True(copies.client.animation.IsPlaying("Idle"));
		Assert.Equal("Sound 9", Sound());
		// A further second in the same state must not restart its sound.
		HuntFrames(1);
		Assert.Equal("none", Sound());
		master.isControll = false;
		master.monster_States = Monster_States_Werewolf.Jump_Attack_End;
		master.straight_attack_check_time = 7;
		HuntFrames(0);
		Assert.Equal((7f, "Sound 0"), (client.straight_attack_check_time, Sound()));
		Assert.True(shake.shake_check_time > 0);
		Dies(master, client, () => master.monster_States = Monster_States_Werewolf.Death, () => master.monster_States = Monster_States_Werewolf.Idle);
	}

	[Fact]
	public void Evil_Watcher_client_mirrors_the_master_and_plays_the_attack_type_as_its_sound()
	{
		Attack_Animals_Evil_Watcher client, master = Pair<Attack_Animals_Evil_Watcher, Attack_Animals_Evil_Watcher_Remote>(stage.Evil_Watcher, out client);
		Follows(() => stage.Hit(copies, 10));
		Assert.Equal((90f, "Sound 2"), (client.health, Sound()));
		master.isControll = false;
		master.monster_States = Monster_States_Evil_Watcher.Attack;
		master.attack_type = 1;
		HuntFrames(0);
		// attack_type 1 is copied across and picks Sound 1 on the client.
		Assert.Equal((Monster_States_Evil_Watcher.Attack, 1, "Sound 1"), (client.monster_States, client.attack_type, Sound()));
		Dies(master, client, () => master.monster_States = Monster_States_Evil_Watcher.Death, () => master.monster_States = Monster_States_Evil_Watcher.Idle);
	}

	[Fact]
	public void Dragonide_client_mirrors_the_master_and_shakes_the_camera_on_its_heavy_attacks()
	{
		Attack_Animals_Dragonide client, master = Pair<Attack_Animals_Dragonide, Attack_Animals_Dragonide_Remote>(stage.Dragonide, out client);
		// The speed is set on the master before the first packet, so the client's Idle speed of 2
		// shows that animation speed is mirrored.
		copies.master.animation["Idle"].speed = 2;
		Follows(() => master.health = 80);
		Assert.Equal((80f, 2f, "Sound 4"), (client.health, copies.client.animation["Idle"].speed, Sound()));
		master.monster_States = Monster_States_Dragonide.Attack;
		master.check_time = 1.5f;
		master.straight_attack_check_time = 4;
		HuntFrames(0);
		Assert.Equal((1.5f, 4f, "Sound 1"), (client.check_time, client.straight_attack_check_time, Sound()));
		// After 72 frames of attack, the client has moved on to Sound 0 and has shaken the camera.
		HuntFrames(1.2f);
		Assert.Equal("Sound 0", Sound());
		Assert.True(shake.shake_check_time > 0);
		Dies(master, client, () => master.monster_States = Monster_States_Dragonide.Death, () => master.monster_States = Monster_States_Dragonide.Idle);
	}

	[Fact]
	public void Vampire_client_mirrors_the_master_and_swaps_shaders_with_the_transparent_state()
	{
		Attack_Animals_Vampire client, master = Pair<Attack_Animals_Vampire, Attack_Animals_Vampire_Remote>(stage.Vampire, out client);
		master.monster_States = Monster_States_Vampire.Idle;
		Follows(() => master.health = 60);
		Assert.Equal((60f, "Sound 8"), (client.health, Sound()));
		// Taken once, so both shader checks read the same renderer's material.
		Renderer renderer = client.change_shader.renderers[0];
		master.transparent_flag = true;
		// With transparent_flag set, state 2 turns the client Transparent and state 1 below turns
		// it back to Opaque.
		master.transparent_state = 2;
		master.running_attack_count = 3;
		HuntFrames(0);
		Assert.Equal(("Transparent", 3), (renderer.material.shader.name, client.running_attack_count));
		master.transparent_state = 1;
		master.monster_States = Monster_States_Vampire.Stomp_Attack_Ready;
		HuntFrames(0);
		Assert.Equal(("Opaque", "Sound 7"), (renderer.material.shader.name, Sound()));
		Dies(master, client, () => master.monster_States = Monster_States_Vampire.Death, () => master.monster_States = Monster_States_Vampire.Idle);
	}

	[Fact]
	public void Hellhound_client_mirrors_the_master_and_sounds_each_attack_from_its_start()
	{
		Attack_Animals_Hellhound client, master = Pair<Attack_Animals_Hellhound, Attack_Animals_Hellhound_Remote>(stage.Hellhound, out client);
		Follows(() => master.health = 70);
		copies.master.tag = "Monster";
		// An attack clip with start_flag and status 2 makes the client play Sound 0 from the start
		// of the attack, and one second later it is silent.
		copies.master.animation.clip = master.attackAnimation;
		master.start_flag = true;
		master.status = 2;
		HuntFrames(0);
		Assert.Equal((70f, 2, true, "Monster"), (client.health, client.status, client.start_flag, copies.client.tag));
		Assert.Equal("Sound 0", Sound());
		HuntFrames(1);
		Assert.Equal("none", Sound());
		// Hellhounds die on status -99 and revive on 0, and the death leaves Sound 1 playing.
		Dies(master, client, () => master.status = -99, () => master.status = 0);
		Assert.Equal("Sound 1", Sound());
	}

	[Fact]
	public void Hellhound_Boss_client_mirrors_the_master_with_its_roar_fire_shaders_and_death()
	{
		Attack_Animals_Hellhound_Boss client, master = Pair<Attack_Animals_Hellhound_Boss, Attack_Animals_Hellhound_Boss_Remote>(stage.Hellhound_Boss, out client);
		Follows(() => master.health = 50);
		master.status = 3;
		HuntFrames(0);
		Assert.Equal((50f, 3, "Sound 0"), (client.health, client.status, Sound()));
		Assert.True(shake.shake_check_time > 0);
		Renderer renderer = client.change_shader.renderers[0];
		master.transparent_flag = true;
		master.transparent_state = 2;
		// Status 8 with attack type 3 while transparent gives a looping Sound 1 and the
		// Transparent shader.
		master.status = 8;
		master.attack_type = 3;
		HuntFrames(0);
		Assert.Equal(("Transparent", "Sound 1", true), (renderer.material.shader.name, Sound(), client_audio.loop));
		master.transparent_state = 1;
		HuntFrames(0);
		Assert.Equal("Opaque", renderer.material.shader.name);
		Dies(master, client, () => master.status = -99, () => master.status = 0);
		// The dead client's body is not kinematic at first and turns kinematic within four
		// seconds.
		Assert.False(client.rigidbody.isKinematic);
		HuntFrames(4);
		Assert.True(client.rigidbody.isKinematic);
	}

	[Fact]
	public void A_copy_whose_peer_becomes_master_takes_control_and_the_master_removes_a_fallen_monster()
	{
		Attack_Animals_Werewolf client, master = Pair<Attack_Animals_Werewolf, Attack_Animals_Werewolf_Remote>(stage.Werewolf, out client);
		HuntFrames(0);
		Assert.Equal((true, false, true), (master.isControll, client.isControll, client.body_collider.isTrigger));
		PhotonNetwork.isMasterClient = true;
		Time.RunFrame(1 / 60f);
		// After one engine frame, the client copy has control: a solid collider, gravity, and
		// animation that is never culled.
		Assert.Equal((true, false, true), (client.isControll, client.body_collider.isTrigger, copies.client.GetComponent<Rigidbody>().useGravity));
		Assert.Equal(AnimationCullingType.AlwaysAnimate, copies.client.animation.cullingType);
		copies.client.SetActive(false);
		copies.master.SetActive(true);
		List<object> values = new List<object>();
		// The client copy writes into values and the master copy reads the same list, so the roles
		// are reversed.
		copies.client.GetComponent<PhotonView>().Serialize(new PhotonStream(true, values));
		copies.master.GetComponent<PhotonView>().Serialize(new PhotonStream(false, values));
		PhotonNetwork.isMasterClient = false;
		Time.RunFrame(1 / 60f);
		Assert.Equal((false, true), (master.isControll, master.body_collider.isTrigger));

		stage.Clear();
		Pair<Attack_Animals_Werewolf, Attack_Animals_Werewolf_Remote>(stage.Werewolf, out client);
		// A master copy at y -101 counts as fallen and is destroyed by the next hunt frame.
		// Unity's == reports a destroyed object as null.
		copies.master.transform.position = new Vector3(0, -101, 0);
		HuntFrames(0);
		Assert.True(copies.master == null);
	}
}
