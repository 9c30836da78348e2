/*
 * Drives three monsters, a werewolf, a mummy and an evil watcher, through their state machines
 * frame by frame and checks what the players around them receive. Each test places players that
 * carry a Received component, builds a monster on the stage and activates it. It then runs frames
 * of 1/60 s with Until or Frames and asserts states, health, collision layers, sounds and hits.
 * Beside places a player by bearing and distance from the monster's current facing, so the cone
 * and reach checks follow the monster as it turns.
 */
using System;
using UnityEngine;
using Xunit;

// Counts what a player or a monster receives.
public class Received : MonoBehaviour
{
	public int hits;
	public bool died;
	/// <summary>
	/// Every Damage message counts as one hit, whatever its amount.
	/// </summary>
	void Damage(int damage) { hits++; }
	void Death_Boss() { died = true; }
}

public class MonsterTests : Scene
{
	/// <summary>
	/// With active false the player receives no SendMessage, since the stub delivers only to
	/// objects active in the hierarchy.
	/// </summary>
	Received Player(string name, Vector3 position, bool active = true)
	{
		GameObject go = stage.Player(name, position);
		go.SetActive(active);
		return go.AddComponent<Received>();
	}

	// A player at that bearing and distance from the monster's facing.
	static Vector3 Beside(MonoBehaviour monster, float degrees, float distance)
	{
		return monster.transform.position + monster.transform.TransformDirection(Quaternion.Euler(0, degrees, 0) * Vector3.forward) * distance;
	}

	Attack_Animals_Werewolf Werewolf()
	{
		Attack_Animals_Werewolf wolf = stage.Werewolf("Werewolf", Vector3.zero);
		stage.Remote<Attack_Animals_Werewolf_Remote>(wolf);
		stage.CameraShake();
		stage.Activate();
		return wolf;
	}

	[Fact]
	public void Werewolf_idles_wanders_chases_and_hits_the_players_in_its_45_degree_cone()
	{
		Received a = Player("A", new Vector3(0, 0, 10));
		Attack_Animals_Werewolf wolf = Werewolf();
		// After 2.9 s of idling, Until allows at most 12 more frames for the chase to begin, so
		// the idle ends between 2.9 and about 3.1 s.
		Frames(2.9f);
		Assert.Equal(Monster_States_Werewolf.Idle, wolf.monster_States);
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Chasing, 0.2f));
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Attack, 4));
		// Placed once the wolf attacks A, 3 units out: 30 degrees lies inside the cone, 60 degrees
		// outside it.
		Received inside = Player("Inside", Beside(wolf, 30, 3));
		Received outside = Player("Outside", Beside(wolf, 60, 3));
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Idle, 4));
		Assert.True(a.hits >= 1);
		// Equal counts show that every bite that hit A also hit the player at 30 degrees.
		Assert.Equal(a.hits, inside.hits);
		Assert.Equal(0, outside.hits);
	}

	[Fact]
	public void Werewolf_charges_through_the_player_layers_and_leaps_at_far_targets()
	{
		Received a = Player("A", new Vector3(0, 0, 4));
		Attack_Animals_Werewolf wolf = Werewolf();
		wolf.straight_attack_time = 1;
		wolf.straight_attack_delay_time = 2;
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Straight_Attack, 1.1f));
		Assert.True(Physics.GetIgnoreLayerCollision(wolf.gameObject.layer, LayerMask.NameToLayer("Player_3")));
		Frames(1);
		// A starts 4 units ahead, so a wolf past z 2.5 after one second of charging has covered
		// most of the gap.
		Assert.True(wolf.transform.position.z > 2.5f);
		Assert.True(a.hits >= 1);
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Chasing, 1.1f));
		wolf.straight_attack_time = 180;
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Idle, 8));
		Assert.False(Physics.GetIgnoreLayerCollision(wolf.gameObject.layer, LayerMask.NameToLayer("Player")));

		// Forty units puts A far enough away to draw the leap rather than a chase.
		a.transform.position = wolf.transform.position + new Vector3(0, 0, 40);
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Jump_Attack_Start, 4));
		// Behind stands 3 units short of the landing point, to show that the landing also hits
		// others nearby.
		Received behind = Player("Behind", a.transform.position + new Vector3(0, 0, -3));
		int before = a.hits;
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Jump_Attack, 3.1f));
		Assert.Equal(a.transform.position.z, wolf.transform.position.z, 3);
		Assert.True(Physics.GetIgnoreLayerCollision(wolf.gameObject.layer, LayerMask.NameToLayer("Player")));
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Jump_Attack_End, 2.1f));
		// Stub gravity brings a falling body to rest at exactly y = 0.
		Assert.Equal(0f, wolf.transform.position.y);
		Time.RunFrame(1 / 60f);
		// One frame after landing, A has taken one more hit and Behind its first.
		Assert.Equal((before + 1, 1), (a.hits, behind.hits));
		Assert.True(GameObject.FindWithTag("CameraShake").GetComponent<Camera_Shake>().shake_check_time > 0);
		Assert.True(Until(() => a.hits > before + 1, 10));
	}

	[Fact]
	public void Werewolf_guards_after_its_delay_caps_hits_at_27_and_dies_once()
	{
		Attack_Animals_Werewolf wolf = Werewolf();
		Received self = wolf.gameObject.AddComponent<Received>();
		// With no guard for 4 s, the first hit lands in full; after 1 + 3.5 s the next hit raises
		// the guard.
		wolf.protection_dealy_time = 4;
		Frames(1);
		wolf.gameObject.SendMessage("Damage", 10);
		Assert.Equal((90f, Monster_States_Werewolf.Idle), (wolf.health, wolf.monster_States));
		Frames(3.5f);
		wolf.gameObject.SendMessage("Damage", 100);
		// The 100 is capped at 27, so 90 - 27 = 63. Protection then blocks the 10 that follows.
		Assert.Equal((63f, Monster_States_Werewolf.Protection), (wolf.health, wolf.monster_States));
		wolf.gameObject.SendMessage("Damage", 10);
		Assert.Equal(63f, wolf.health);
		Assert.Equal(2, CountBlood());
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Walking, 3.1f));
		wolf.gameObject.SendMessage("Damage", 27);
		Frames(2.1f);
		wolf.gameObject.SendMessage("Damage", 1);
		// A 27 hit (63 to 36), then 2.1 s later even 1 damage brings back Protection, leaving 35.
		Assert.Equal((35f, Monster_States_Werewolf.Protection), (wolf.health, wolf.monster_States));
		Assert.True(Until(() => wolf.monster_States == Monster_States_Werewolf.Walking, 3.1f));
		wolf.gameObject.SendMessage("Damage", 27);
		wolf.gameObject.SendMessage("Damage", 27);
		// 35 - 27 = 8, and the second 27 ends at 0 and the death state.
		Assert.Equal((0f, Monster_States_Werewolf.Death), (wolf.health, wolf.monster_States));
		// In the stub, Ragdoll_No_Eat is layer 8 + 4 = 12; the Death_Boss message reaches Received
		// on the wolf.
		Assert.Equal((LayerMask.NameToLayer("Ragdoll_No_Eat"), "Ragdoll", true), (wolf.gameObject.layer, wolf.gameObject.tag, self.died));
		CountBlood();
		wolf.gameObject.SendMessage("Damage", 27);
		Assert.Equal((0f, 0), (wolf.health, CountBlood()));
	}

	[Fact]
	public void Mummy_combo_reaches_further_from_its_fourth_step_and_the_body_settles_after_death()
	{
		// A fixed seed makes Random.Range repeat, so the mummy's combo is the same on each run.
		UnityEngine.Random.seed = MummySeed;
		Received a = Player("A", new Vector3(0, 0, 10));
		Attack_Animals_Mummy mummy = stage.Mummy("Mummy", Vector3.zero);
		mummy.isControll = true;
		stage.Activate();
		Assert.True(Until(() => mummy.monster_States == Monster_States_Mummy.Chasing, 3.1f));
		Assert.True(Until(() => mummy.monster_States == Monster_States_Mummy.Attack, 4));
		Received far = Player("Far", Beside(mummy, 0, 6.2f));
		Received wide = Player("Wide", Beside(mummy, 30, 3));
		Assert.True(Until(() => mummy.monster_States == Monster_States_Mummy.Idle, 5));
		// A takes all four combo steps; Far, 6.2 units straight ahead, is reached once; Wide, at
		// 30 degrees, is never hit.
		Assert.Equal((4, 1, 0), (a.hits, far.hits, wide.hits));

		Assert.True(Until(() => mummy.monster_States == Monster_States_Mummy.Chasing, 3.1f));
		mummy.gameObject.SendMessage("Damage", 100);
		// 100 - 27 = 73: the mummy keeps the same 27 cap per hit.
		Assert.Equal(73f, mummy.health);
		for (int i = 0; i < 3; i++)
			mummy.gameObject.SendMessage("Damage", 100);
		Assert.Equal((0f, Monster_States_Mummy.Death, "Ragdoll"), (mummy.health, mummy.monster_States, mummy.gameObject.tag));
		// The body stays non-kinematic until 3.9 s after death and becomes kinematic by 4.1 s.
		Frames(3.9f);
		Assert.False(mummy.rigidbody.isKinematic);
		Frames(0.2f);
		Assert.True(mummy.rigidbody.isKinematic);
	}

	// With this seed the mummy plays its whole combo, steps 0 to 3.
	const int MummySeed = 17;

	[Fact]
	public void Evil_Watcher_plays_the_attack_type_as_its_attack_sound_and_sound_2_back_in_idle()
	{
		Received a = Player("A", new Vector3(0, 0, 10));
		Attack_Animals_Evil_Watcher watcher = stage.Evil_Watcher("Evil Watcher", Vector3.zero);
		stage.Remote<Attack_Animals_Evil_Watcher_Remote>(watcher);
		stage.Activate();
		Assert.True(Until(() => watcher.monster_States == Monster_States_Evil_Watcher.Chasing, 3.1f));
		Assert.True(Until(() => watcher.monster_States == Monster_States_Evil_Watcher.Attack, 4));
		Time.RunFrame(1 / 60f);
		// The attack sound is named after the attack type, so the watcher's current attack_type
		// picks the expected clip.
		Assert.Equal("Sound " + watcher.attack_type, watcher.audio.clip.name);
		Assert.True(Until(() => watcher.monster_States == Monster_States_Evil_Watcher.Idle, 4));
		Assert.Equal("Sound 2", watcher.audio.clip.name);
		Assert.True(a.hits >= 1);
	}

	// The target stands on the monster's left as the chase reaches it, and the monster faces it;
	// then it steps to the monster's left as the next attack begins, and is bitten in that step.
	[Theory]
	[InlineData("Werewolf")]
	[InlineData("Mummy")]
	[InlineData("Evil Watcher")]
	public void Monster_turns_left_to_a_target_on_its_left_as_the_chase_ends_and_as_an_attack_begins(string name)
	{
		MonoBehaviour monster = name == "Werewolf" ? Werewolf() : name == "Mummy" ? stage.Mummy(name, Vector3.zero) : stage.Evil_Watcher(name, Vector3.zero);
		if (name == "Mummy")
			((Attack_Animals_Mummy)monster).isControll = true;
		if (name == "Evil Watcher")
			stage.Remote<Attack_Animals_Evil_Watcher_Remote>(monster);
		stage.Activate();
		// dynamic reaches monster_States and Angle by name on each of the three monster classes.
		Func<bool> attacking = () => ((dynamic)monster).monster_States.ToString() == "Attack";
		Received target = Player("Left", Beside(monster, -30, 0.5f));
		Assert.True(Until(attacking, 3.1f));
		// The monster must have turned toward the target, so that Angle falls under 20 in absolute
		// value.
		Assert.True(Math.Abs(((dynamic)monster).Angle(target.transform)) < 20);
		Assert.True(Until(() => !attacking(), 4) && Until(attacking, 3.2f));
		int before = target.hits;
		// The target is moved back to the left of the monster's new facing as the second attack
		// begins; 0.6 s later exactly one more hit must have landed.
		target.transform.position = Beside(monster, -30, 0.5f);
		Frames(0.6f);
		Assert.Equal(before + 1, target.hits);
	}

	/// <summary>
	/// Checks done before each frame and runs at most seconds × 60 frames of 1/60 s, so 4 s allows
	/// 240 frames; it stops early once done holds and returns done's final value.
	/// </summary>
	static bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++)
			Time.RunFrame(1 / 60f);
		return done();
	}
}
