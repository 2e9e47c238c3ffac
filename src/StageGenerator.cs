/*
 * Builds an endless course ahead of the character from tip prefabs spaced 0.16 apart on z, and
 * spawns an enemy behind the character at intervals. Update turns the character's z into a tip
 * index and asks UpdateStage to fill tips up to preInstantiate ahead. UpdateStage calls
 * GenerateStage for each missing index and destroys the oldest tips. JudgeCourse picks a course
 * type from distance and random draws and queues it in mapList as 1 for a solid tip and 0 for a
 * hole. GenerateStage consumes one entry per tip and moves the shared height yData by upDown, and
 * isEnemyDead must run before another enemy can spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageGenerator : MonoBehaviour {
	public GameObject[] enemyTips;
	public bool enemyAppear;
	public Transform character;
	public PlayerController player;

	public GameObject[] stageTips;
	public GameObject[] stageTipsHole;
	public int startTipIndex;
	public int preInstantiate;

	/// <summary>
	/// Z spacing between tips: Update divides the character's z by it to get a tip index, and
	/// GenerateStage multiplies the index by it to place each tip.
	/// </summary>
	private const float StageTipSize = 0.16f;

	/// <summary>
	/// Running surface height of solid tips; AdjustYData pulls values above 7 down to 7 and flips
	/// negative values to positive before a tip is placed.
	/// </summary>
	public float yData;
	public float landYData;
	/// <summary>
	/// Slope of the current course, set by getUpdown: 1 raises yData on each solid tip, -1 lowers
	/// it and 0 keeps it.
	/// </summary>
	public int upDown;
	/// <summary>
	/// Solid tips left before a sudden step may appear on a rising normal course.
	/// </summary>
	public int suddenWallInterval;

	public int tipNum;
	private float stageXPlace;
	private bool isRestore;
	/// <summary>
	/// Courses left before a cliff is forced; it counts down once for each course JudgeCourse
	/// queues.
	/// </summary>
	public int cliffInterval = 10;
	public float cubuYSize = 2.5f;

	public int distance;
	public bool enemyDead;
	private int enemyApperTime;
	private bool isSmallMountian;

	public List<GameObject> enemyList = new List<GameObject>();
	public List<GameObject> generatedStageList = new List<GameObject>();
	/// <summary>
	/// Queue of upcoming tips, 1 solid and 0 hole; each GenerateStage call consumes the head, and
	/// JudgeCourse refills it only when it is empty.
	/// </summary>
	public List<int> mapList = new List<int>();
	public List<int> upDownList = new List<int>();
	public Dictionary<int,float> upDownFormList = new Dictionary<int,float>();
	private int currentTipIndex;
	/// <summary>
	/// JudgeCourse copies presentType into lastType at its end, so while a course's tips are
	/// generated lastType names that same course, and inside the next JudgeCourse it names the
	/// previous one.
	/// </summary>
	public string lastType = "flat";
	public string presentType = "flat";
	public bool test = true;

	/// <summary>
	/// Lets the next enemy spawn by drawing a new interval and clearing enemyAppear; the head of
	/// enemyList is only dropped from the list, and the object is not destroyed here.
	/// </summary>
	public void isEnemyDead(){
		enemyApperTimeReset ();
		enemyAppear = false;
		enemyDead = true;
		if (enemyList.Count > 0) {
			enemyList.RemoveAt (0);
		}
	}

	void Start () {
		// Starting one below startTipIndex makes the first UpdateStage generate startTipIndex
		// first.
		currentTipIndex = startTipIndex - 1;
		cliffIntervalReset();
		// suddenWallIntervalReset refreshes distance from the player, so it runs before
		// enemyApperTimeReset, which reads distance.
		suddenWallIntervalReset();
		enemyApperTimeReset ();

		enemyAppear = false;
		enemyDead = false;
	}

	void Update () {
		
		// Truncates to the tip under the character; for example, z 8.0 gives 50, so with
		// preInstantiate 30 tips through index 80 are requested.
		int charaPositionIndex = (int)(character.position.z / StageTipSize);
		if (charaPositionIndex + preInstantiate > currentTipIndex) {
			UpdateStage(charaPositionIndex + preInstantiate);
	    }
	}

	void UpdateStage(int toTipIndex) {
		if (toTipIndex <= currentTipIndex){ 
			return;
		}

		// Queues a new course when mapList is empty and otherwise returns at once.
		JudgeCourse ();

		// Spawns only when the requested index is an exact multiple of enemyApperTime and no enemy
		// is alive, so an index that is skipped in one jump does not count.
		if (toTipIndex % enemyApperTime == 0 && !enemyAppear) {
			enemyAppear = true;
			enemyDead = false;
			GameObject siro = (GameObject)Instantiate (enemyTips[0], new Vector3 (character.position.x, character.position.y + 1.0f, character.position.z - 2.5f), Quaternion.identity);
			enemyList.Add (siro);
			// Each downward hit on a tip tagged Hole drops the enemy to the hit height and moves
			// it 0.5 further back, up to 20 times, until the ground below is not a hole; a miss
			// leaves it unchanged for that pass.
			for (int i = 0; i < 20; i++) {
				RaycastHit ray;
				if (Physics.Raycast (siro.transform.position, -Vector3.up, out ray)) {
					if (ray.transform.tag == "Hole") {
						siro.transform.position = new Vector3 (siro.transform.position.x, ray.point.y, siro.transform.position.z - 0.5f);
					} else {
						break;
					}
				}
			}
		}

		// Generates every missing index in order, so generatedStageList stays ordered oldest
		// first.
		for (int i = currentTipIndex + 1; i <= toTipIndex; i++) {
			var stage = GenerateStage(i);
			generatedStageList.Add(stage);
		}

		// Keeps at most preInstantiate + 48 tips alive by destroying from the front, where the
		// lowest indices are.
		while (generatedStageList.Count > preInstantiate + 48) {
			DestroyOldestStage();
		}
		currentTipIndex = toTipIndex;
	}

	/// <summary>
	/// Chooses the next course and appends its tip pattern to mapList. Each for loop with getRand()
	/// in its condition draws a new bound on every check, so a bound of getRand() % 3 + 10 yields
	/// 11 to 13 entries rather than one fixed count.
	/// </summary>
	void JudgeCourse(){
		if (mapList.Count > 0) {
			return;
		}

		// The tiers below tighten the course as the player's truncated z grows, and from 600 on
		// the defaults above apply: flatRandMax sets hole odds, holeInterval sets solid run
		// lengths and the holeHabaChigai values set gap widths.
		distance = (int)player.transform.position.z;

		int flatRandMax = 4;
		int holeInterval = 2;
		int holeHabaChigai = 13;
		int holeHabaChigai2 = 12;
		int holeHabaChigai3 = 14;

		if (distance < 50) {
			flatRandMax = 9;
			holeInterval = 10;
			holeHabaChigai = 7;
			holeHabaChigai2 = 2;
			holeHabaChigai3 = 4;
		} else if (distance < 100) {
			flatRandMax = 8;
			holeInterval = 9;
			holeHabaChigai = 8;
			holeHabaChigai2 = 3;
			holeHabaChigai3 = 5;
		} else if (distance < 150) {
			flatRandMax = 7;
			holeInterval = 8;
			holeHabaChigai = 8;
			holeHabaChigai2 = 4;
			holeHabaChigai3 = 6;
		} else if (distance < 200) {
			flatRandMax = 7;
			holeInterval = 7;
			holeHabaChigai = 9;
			holeHabaChigai2 = 5;
			holeHabaChigai3 = 7;
		} else if (distance < 250) {
			flatRandMax = 6;
			holeInterval = 6;
			holeHabaChigai = 9;
			holeHabaChigai2 = 6;
			holeHabaChigai3 = 8;
		} else if (distance < 300) {
			flatRandMax = 6;
			holeInterval = 5;
			holeHabaChigai = 10;
			holeHabaChigai2 = 7;
			holeHabaChigai3 = 9;
		} else if (distance < 400) {
			flatRandMax = 5;
			holeInterval = 4;
			holeHabaChigai = 11;
			holeHabaChigai2 = 8;
			holeHabaChigai3 = 10;
		} else if (distance < 500) {
			flatRandMax = 5;
			holeInterval = 3;
			holeHabaChigai = 12;
			holeHabaChigai2 = 9;
			holeHabaChigai3 = 11;
		} else if (distance < 600) {
			flatRandMax = 5;
			holeInterval = 3;
			holeHabaChigai = 13;
			holeHabaChigai2 = 10;
			holeHabaChigai3 = 12;
		} 

		// cource ranges over 1..flatRandMax and only 4 gives a hole, so the hole chance is 1 in 9
		// under distance 50 and 1 in 4 from 600; a 3 gives a downhill one time in three.
		int cource = getRand() % flatRandMax + 1;
		presentType = "flat";
		if (cource == 4) {
			presentType = "hole";
		} else if (cource == 3 && getRand() % 3 == 0) {
			presentType = "downhill";
		} 

		// When the counter reaches zero, a cliff overrides the pick and the counter restarts at 35
		// to 84.
		cliffInterval--;
		if (cliffInterval <= 0) {
			presentType = "cliff";
			cliffIntervalReset();
		}

		// A cliff is always followed by downhill2, by land one time in five, or by downhill3 when
		// the cliff was cut to its small form, which takes precedence.
		if (lastType == "cliff") {
			presentType = "downhill2";
			if (getRand () % 5 == 0) {
				presentType = "land";
			}
			if (isSmallMountian) {
				isSmallMountian = false;
				presentType = "downhill3";
			}
		}

		// Selects a hole layout by 0..11: 0-2 one wide gap, 3-5 one narrow gap, 6-8 a short gap
		// then a wide one, 9-10 several small gaps, 11 two gaps with the second one widest.
		int holeLen = getRand () % 12;
		if (presentType == "hole") {
			
			// Under distance 50 (holeInterval 10, holeHabaChigai 7) this gives 11 to 13 solid
			// tips, 8 to 10 holes, then 18 to 20 solid tips.
			if(holeLen < 3){
				for (int i = 0; i <= (getRand () % 3 + holeInterval); i++) {
					mapList.Add (1);
				}
				for (int i = 0; i <= (getRand () % 3 + holeHabaChigai); i++) {
					mapList.Add (0);
				}
				for (int i = 0; i <= (getRand () % 3 + 7 + holeInterval); i++) {
					mapList.Add (1);
				}
			}else if(holeLen < 6){
				for (int i = 0; i <= (getRand () % 3 + holeInterval); i++) {
					mapList.Add (1);
				}
		
				for (int i = 0; i <= (getRand () % 3 + 5); i++) {
					mapList.Add (0);
				}
					
				for (int i = 0; i <= (getRand () % 3 + holeInterval); i++) {
					mapList.Add (1);
				}
			}else if(holeLen < 9){
				for (int i = 0; i <= (getRand () % 3 + 2 + holeInterval); i++) {
					mapList.Add (1);
				}
				for (int i = 0; i <= getRand () % 2; i++) {
					mapList.Add (0);
				}

				for (int i = 0; i <= getRand () % 4 + 1; i++) {
					mapList.Add (1);
				}
				if (distance < 200) {
					for (int i = 0; i <= (getRand () % 3 + 5); i++) {
						mapList.Add (0);
					}
				} else {
					for (int i = 0; i <= (getRand () % 3 + holeHabaChigai); i++) {
						mapList.Add (0);
					}
				}

				for (int i = 0; i <= (getRand () % 3 + 3 + holeInterval); i++) {
					mapList.Add (1);
				}
			}else if(holeLen < 11){
				for (int i = 0; i <= (getRand () % 3 + holeInterval); i++) {
					mapList.Add (1);
				}

				// Below distance 200 both gaps are fixed at two tips each.
				if (distance < 200) {
					for (int i = 0; i <= (1); i++) {
						mapList.Add (0);
					}
					for (int i = 0; i <= (getRand () % 2 + holeInterval); i++) {
						mapList.Add (1);
					}
					for (int i = 0; i <= (1); i++) {
						mapList.Add (0);
					}
					for (int i = 0; i <= (getRand () % 3 + holeInterval); i++) {
						mapList.Add (1);
					}
				} else {
					for (int i = 0; i <= (getRand () % 3 ); i++) {
						mapList.Add (0);
					}

					for (int i = 0; i <= (getRand () % 3 ); i++) {
						mapList.Add (1);
					}

					for (int i = 0; i <= (getRand () % 3 ); i++) {
						mapList.Add (0);
					}

					if(getRand () % 3 == 0){
						for (int i = 0; i <= (getRand () % 3 ); i++) {
							mapList.Add (1);
						}

						for (int i = 0; i <= (getRand () % 3 ); i++) {
							mapList.Add (0);
						}
					}

					for (int i = 0; i <= (getRand () % 3 + holeInterval); i++) {
						mapList.Add (1);
					}
				}
			}else{
				for (int i = 0; i <= (getRand () % 3 + 3 + holeInterval); i++) {
					mapList.Add (1);
				}
				for (int i = 0; i <= (getRand () % 2 + 5); i++) {
					mapList.Add (0);
				}

				for (int i = 0; i <= (getRand () % 2 + holeInterval); i++) {
					mapList.Add (1);
				}

				for (int i = 0; i <= (getRand () % 7 + holeHabaChigai3); i++) {
					mapList.Add (0);
				}

				for (int i = 0; i <= (getRand () % 3 + 3 + holeInterval); i++) {
					mapList.Add (1);
				}
			}
				
		}else if(presentType == "cliff" ){
			print ("yData : " + yData);
			// cliffRand + 1 rising blocks are queued; the default is 1 to 3, and a higher yData
			// caps it at 1 above 5 and at 2 above 1.5.
			int cliffRand = getRand () % 3 + 1;
			if (yData > 5) {
				cliffRand = getRand () % 1 + 1;
			}else if (yData > 4) {
				cliffRand = getRand () % 2 + 1;
			}else if (yData > 3) {
				cliffRand = getRand () % 2 + 1;
			}else if (yData > 1.5) {
				cliffRand = getRand () % 2 + 1;
			}

			// Below distance 300 the cliff may be cut to one pass (cliffRand 1), with odds from 1
			// in 2 under 100 down to 1 in 5 under 300; isSmallMountian then makes the next course
			// downhill3.
			if (distance < 100) {
				if (getRand () % 2 == 0) {
					cliffRand = 1;
					isSmallMountian = true;
				}
			}else if (distance < 150) {
				if (getRand () % 3 == 0) {
					cliffRand = 1;
					isSmallMountian = true;
				}
			}else if (distance < 200) {
				if (getRand () % 4 == 0) {
					cliffRand = 1;
					isSmallMountian = true;
				}
			}else if (distance < 300) {
				if (getRand () % 5 == 0) {
					cliffRand = 1;
					isSmallMountian = true;
				}
			}

			print ("cliffRand : " + cliffRand);

			// Each block is solid, gap, longer solid, gap, and getUpdown gives cliffs upDown 1, so
			// yData climbs on the solid tips.
			for (int i = 0; i <= cliffRand; i++) {

				for (int j = 0; j <= (getRand () % 3 + holeInterval); j++) {
					mapList.Add (1);
				}

				for (int j = 0; j <= (getRand () % 7); j++) {
					mapList.Add (0);
				}

				for (int j = 0; j <= (getRand () % 5 + 3 + holeInterval); j++) {
					mapList.Add (1);
				}

				for (int j = 0; j <= (getRand () % 5 ); j++) {
					mapList.Add (0);
				}
			}
		}else if(presentType == "land" ){
			getUpdown("flat");
			// Starts with 17 holes and then 18 to 20 solid tips; while these tips are generated,
			// GenerateStage resets yData to about 0.1 rather than applying a slope.
			for (int i = 0; i <= (16 ); i++) {
				mapList.Add(0);
			}
			for (int i = 0; i <= (getRand () % 3 + 17); i++) {
				mapList.Add(1);
			}

		}else if(presentType == "downhill"){
			
			// Queues 6 to 9 segments of solid runs, split one time in three by a gap of 6 to 8
			// holes or otherwise sometimes by a 2-tip gap.
			for (int i = 0; i <= (getRand() % 4 + 5); i++) {
				
				for (int j = 0; j <= (getRand() % 3 + 3); j++) {
					mapList.Add(1);
				}

				if (getRand () % 3 == 0) {
					for (int j = 0; j <= (getRand() % 3 + 5); j++) {
						mapList.Add(0);
					}
				}else if(getRand () % 5 == 0){
					for (int j = 0; j <= (1); j++) {
						mapList.Add(0);
					}
				}

				for (int j = 0; j <= (getRand() % 3 + 3); j++) {
					mapList.Add(1);
				}

			}
		}else if(presentType == "downhill2"){
			// Same segment count as downhill, with five gap styles picked by random: wide, short,
			// a cluster of small gaps, short-solid-wide, or holeHabaChigai plus 1 to 3.
			for (int i = 0; i <= (getRand() % 4 + 5); i++) {

				for (int j = 0; j <= (getRand() % 3 + 3); j++) {
					mapList.Add(1);
				}

				int random = getRand () % 5;
				if (random == 0) {
					for (int j = 0; j <= (getRand() % 3 + 5); j++) {
						mapList.Add(0);
					}
				}else if (random == 1) {
					for (int j = 0; j <= (getRand () % 2); j++) {
						mapList.Add(0);
					}
				}else if (random == 2) {
					for (int j = 0; j <= (getRand () % 3); j++) {
						mapList.Add(0);
					}
					for (int j = 0; j <= (getRand () % 3); j++) {
						mapList.Add(1);
					}
					for (int j = 0; j <= (getRand () % 3); j++) {
						mapList.Add(0);
					}

					if(getRand () % 3 == 0){
						for (int j = 0; j <= (getRand () % 3); j++) {
							mapList.Add(1);
						}

						for (int j = 0; j <= (getRand () % 3); j++) {
							mapList.Add(0);
						}
					}

				}else if (random == 3) {
					for (int j = 0; j <= (getRand () % 2); j++) {
						mapList.Add(0);
					}

					for (int j = 0; j <= (getRand () % 4 + 1); j++) {
						mapList.Add(1);
					}

					if (distance < 200) {
						for (int j = 0; j <= (getRand () % 3 + 5); j++) {
							mapList.Add(0);
						}
					} else {
						for (int j = 0; j <= (getRand () % 3 + holeHabaChigai); j++) {
							mapList.Add(0);
						}
					}
				}else{
					for (int j = 0; j <= (getRand () % 3 + holeHabaChigai); j++) {
						mapList.Add(0);
					}
				}

				for (int j = 0; j <= (getRand() % 3 + 3); j++) {
					mapList.Add(1);
				}

			}
		}else if(presentType == "downhill3"){
			// Only 3 or 4 segments with slightly narrower gaps; getUpdown handles downhill3 like
			// normal, so its slope is random.
			for (int i = 0; i <= (getRand() % 2 + 2); i++) {
				
				for (int j = 0; j <= (getRand() % 3 + 3); j++) {
					mapList.Add(1);
				}

				int random = getRand () % 5;
				if (random == 0) {
					for (int j = 0; j <= (getRand() % 2 + 3); j++) {
						mapList.Add(0);
					}
				}else if (random == 1) {
					for (int j = 0; j <= (getRand () % 2); j++) {
						mapList.Add(0);
					}
				}else if (random == 2) {
					for (int j = 0; j <= (getRand () % 3); j++) {
						mapList.Add(0);
					}
					for (int j = 0; j <= (getRand () % 3 + 1); j++) {
						mapList.Add(1);
					}
					for (int j = 0; j <= (getRand () % 3); j++) {
						mapList.Add(0);
					}

					if(getRand () % 3 == 0){
						for (int j = 0; j <= (getRand () % 3); j++) {
							mapList.Add(1);
						}

						for (int j = 0; j <= (getRand () % 3); j++) {
							mapList.Add(0);
						}
					}

				}else if (random == 3) {
					for (int j = 0; j <= (getRand () % 2); j++) {
						mapList.Add(0);
					}

					for (int j = 0; j <= (getRand () % 4 + 1); j++) {
						mapList.Add(1);
					}

					if (distance < 200) {
						for (int j = 0; j <= (getRand () % 3 + 4); j++) {
							mapList.Add(0);
						}
					} else {
						for (int j = 0; j <= (getRand () % 2 + holeHabaChigai); j++) {
							mapList.Add(0);
						}
					}
				}else{
					for (int j = 0; j <= (getRand () % 2 + holeHabaChigai); j++) {
						mapList.Add(0);
					}
				}

				for (int j = 0; j <= (getRand() % 3 + 3); j++) {
					mapList.Add(1);
				}

			}
		}else{
			// Any other type becomes a solid run of 4 to 15 tips, renamed normal so that it gets a
			// random slope and can hold a sudden step.
			for (int i = 0; i <= (getRand () % 12 + 3); i++) {
				mapList.Add (1);
			}
			presentType = "normal";
		}

		getUpdown (presentType);
		lastType = presentType;

	}

	/// <summary>
	/// Cliffs rise, flat stays level, and downhill and downhill2 fall; any other type draws 0..11,
	/// where 0-4 rises, 5-9 falls and 10-11 stays level.
	/// </summary>
	void getUpdown(string type){
		distance = (int)player.transform.position.z;

		if (type == "cliff") {
			upDown = 1;
		}else if (type == "flat") {
			upDown = 0;
		}else if (type == "downhill" || type == "downhill2") {
			upDown = -1;
		}else{
			int random = getRand () % 12;
			if (random < 5) {
				upDown = 1;
			}else if(random < 10){
				upDown = -1;
			}else{
				upDown = 0;
			}
		}
			
	}

	/// <summary>
	/// Builds the tip for tipIndex from the head of mapList and consumes that entry. r indexes both
	/// stageTips and stageTipsHole, so stageTipsHole needs at least as many entries.
	/// </summary>
	GameObject GenerateStage (int tipIndex){

		if (mapList.Count <= 0) {
			JudgeCourse ();
		}

		tipNum++;
		int r = Random.Range (0, stageTips.Length);
		float randPlace = 0.10f;	
		int stepRand = 0;


		// A hole tip leaves yData unchanged and sits 0.2 lower than a solid tip would.
		if (mapList [0] == 0) {//穴
			float holeMinus = 0.20f;
			AdjustYData ();
			GameObject stage = (GameObject)Instantiate (
				stageTipsHole [r],
				new Vector3 (0, yData - cubuYSize - holeMinus, tipIndex * StageTipSize),
				Quaternion.identity
			);
			DestroyOldestMap ();
			return stage;
		}





		// The first 21 indices stay level; after that each solid tip steps by 0.01-0.04 or
		// 0.02-0.07 with even odds, or by 0.072 or 0.09 while the current course is a cliff.
		if (tipIndex > 20) {
			stepRand = getRand () % 20;
			if (stepRand < 10) {
				randPlace = (float)((getRand () % 4 + 1) * 0.01);
			} else if (stepRand < 20) {
				randPlace = (float)((getRand () % 6 + 2) * 0.01);

			}

			if (lastType == "cliff") {
				randPlace = (float)((getRand () % 2 + 4) * 0.018);
			}

			// Counts down on every solid tip past index 20, but the step happens only on a rising
			// normal course, so the counter can stay at or below zero until one comes.
			suddenWallInterval--;
			if (presentType == "normal" && upDown == 1 && suddenWallInterval <= 0) {
				// Raises yData by 0.2 to 0.4 but places this tip with the hole prefab at the old
				// height, so the tips that follow start a sudden wall higher.
				randPlace = (float)((getRand () % 3 + 2) * 0.1);
				suddenWallIntervalReset ();
				yData += randPlace;

				GameObject wallStage = (GameObject)Instantiate (
					stageTipsHole [r],
					new Vector3 (0, yData - cubuYSize - randPlace, tipIndex * StageTipSize),
					Quaternion.identity
				);

				DestroyOldestMap ();

				return wallStage;

			}


			// Each land course resets the height to 0.09, 0.1 or 0.11.
			if (lastType == "land") {
				yData = 0.1f;
				int rand = getRand () % 3;
				if (rand == 1) {
					yData = 0.11f;
				}else if (rand == 2) {
					yData = 0.09f;
				}
				landYData = yData;
			} else {
				if (upDown == 1) {
					yData += randPlace;
				} else if (upDown == -1) {
					yData -= randPlace;
					if (presentType == "downhill2") {
						yData -= (getRand () % 5) * 0.01f;
					}
				}

				// landYData is set 6 to 10 below the current surface.
				landYData = yData - getRand () % 5 - 6f;

			}
		}

		if (stageXPlace > 0.2f) {
			stageXPlace = 0.2f;
		} else if (stageXPlace < -0.2f) {
			stageXPlace = -0.2f; 
		}


		// Clamps before placing; for example, 7.3 becomes 7 and -0.05 becomes 0.05.
		AdjustYData ();

		GameObject stage2 = (GameObject)Instantiate (
			stageTips[r],
			new Vector3 (stageXPlace, yData - cubuYSize, tipIndex * StageTipSize),
			Quaternion.identity
		);
		DestroyOldestMap ();
		return stage2;
	}

	private void AdjustYData(){
		if (yData > 7) {
			yData -= (yData - 7);
		} else if (yData < 0) {
			yData *= -1f;
		}
	}

	void DestroyOldestStage (){
		GameObject oldStage = generatedStageList [0];
		generatedStageList.RemoveAt (0);
		Destroy (oldStage);
	}

	/// <summary>
	/// Called once per generated tip, so mapList advances by exactly one entry.
	/// </summary>
	void DestroyOldestMap (){
		mapList.RemoveAt (0);
	}

	void cliffIntervalReset(){
		cliffInterval = getRand () % 50 + 35;
	}

	/// <summary>
	/// Sets 100 to 249 tips under distance 100, with each tier of 100 lowering the range by 10 down
	/// to 50 to 149 from 500 on.
	/// </summary>
	void suddenWallIntervalReset(){

		distance = (int)player.transform.position.z;
		if (distance < 100) {
			suddenWallInterval = getRand () % 150 + 100;
		} else if (distance < 200) {
			suddenWallInterval = getRand () % 140 + 90;
		} else if (distance < 300) {
			suddenWallInterval = getRand () % 130 + 80;
		} else if (distance < 400) {
			suddenWallInterval = getRand () % 120 + 70;
		} else if (distance < 500) {
			suddenWallInterval = getRand () % 110 + 60;
		} else {
			suddenWallInterval = getRand () % 100 + 50;
		}

	}

	/// <summary>
	/// Spawn interval is 450 to 599 under distance 100 and 500 to 899 beyond, using distance as it
	/// was last refreshed.
	/// </summary>
	void enemyApperTimeReset(){
		if (distance < 100) {
			enemyApperTime = getRand () % 150 + 450;
		} else {
			enemyApperTime = getRand () % 400 + 500;
		}
	}


	/// <summary>
	/// The result is non-negative, so every % result in this class is non-negative too.
	/// </summary>
	private int getRand(){
		return Random.Range(0, int.MaxValue);
	}
}
