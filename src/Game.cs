/*
 * Runs a hex-grid ball-matching level. OnEnable parses a level text asset into rows of Ball
 * instances, positions them, and queues a current and a next ball drawn from the types present. A
 * click on the background collider launches the current ball. UpdateCollision then watches it
 * until it comes within one ball diameter of a grid ball or reaches the top bound. OnCollision
 * snaps it into the nearest empty slot, floods same-type neighbours, drops balls cut off from the
 * top row, scores, and adds a row every shotsToSpawn shots. typeCount and availableTypes must stay
 * in step across every spawn and cleared slot, and OnDisable resets all state for the next enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Game : SingletonBehaviour<Game> {
	// Constants
	public const float ballRadius = 0.31f;
	/// <summary>
	/// Hex packing puts row centres ballRadius times this apart, about 0.537 units, so balls in
	/// adjacent rows touch.
	/// </summary>
	public const float verticalStep = 1.73205f; // sqrt(3)

	// Speeds
	public float ballSpeed = 10f;
	/// <summary>
	/// Downward acceleration given to every ball that KillAdjBalls removes from the grid.
	/// </summary>
	public float gravity = 10f;
	/// <summary>
	/// Number of launches after which OnCollision inserts a new top row and resets the shot
	/// counter.
	/// </summary>
	public int shotsToSpawn = 10;

	// Conditions
	public bool canShoot = true;

	// Aux
	public class Slot {
		/// <summary>
		/// Column within grid[y]; y is the row index, with row 0 at the top. A Slot may lie outside
		/// the grid, which IsSlot checks.
		/// </summary>
		public int x;
		public int y;
		public Slot(int x, int y) { this.x = x; this.y = y; }
	}
	/// <summary>
	/// Rows from top to bottom; a null entry is an empty slot. Rows may differ in length, and a
	/// row's length parity sets its horizontal offset in GetSlotPosition and its neighbours in
	/// GetAdjSlots.
	/// </summary>
	List<List<Ball>> grid = new List<List<Ball>>();
	/// <summary>
	/// Balls that have been launched but not yet attached; OnCollision removes each one as it
	/// lands.
	/// </summary>
	List<Ball> ballsFlying = new List<Ball>();
	/// <summary>
	/// Prefabs of types with at least one counted ball; GetRandBall picks only among these, so the
	/// queue offers only colours still in play.
	/// </summary>
	List<Ball> availableTypes = new List<Ball>();
	/// <summary>
	/// Live ball count per type, covering grid balls plus the queued current and next balls. It is
	/// indexed both by prefab position and by (int)Ball.type, so the two numberings must match.
	/// </summary>
	List<int> typeCount = new List<int>();

	// Unity Inspector
	public TextAsset[] levels;
	public Transform bottomLeftCorner;
	public Transform topRightCorner;
	/// <summary>
	/// Static so other scripts can read the play area; Awake fills it from the two corner
	/// transforms.
	/// </summary>
	public static Rect gameBounds;
	public Transform initialPosition;
	public Transform currentBallPosition;
	public Transform nextBallPosition;
	public Transform ballContainer;
	public Collider backgroundCollider;
	public Collider swapCollider;
	public List<Ball> ballPrefabs;
	public FloatingText floatingTextPrefab;
	public GameObject status;
	public tk2dTextMesh levelText;
	public tk2dTextMesh scoreText;
	public GameObject tutorialPanel;
	public GameObject backButton;

	// Balls
	Ball currentBall;
	Ball nextBall;

	// Game Variables
	public bool IsCleared { get { 
			int count = 0;
			for (int i = 0; i < typeCount.Count; i++) {
				count += typeCount[i];
			}
			return count <= 2;
		}
	}
	bool gameOver = false;
	int level;
	int shots = 0;
	int score = 0;

	// Statistics
	float time = 0.0f;

	// Tutorial
	private bool hasClicked = false;
	private bool isTutorialEnabled;

#region Start-Up
	/// <summary>
	/// typeCount gets one zero per prefab here, before LoadLevel indexes it.
	/// </summary>
	void Awake () {
		gameBounds.xMin = bottomLeftCorner.position.x;
		gameBounds.xMax = topRightCorner.position.x;
		gameBounds.yMin = bottomLeftCorner.position.y;
		gameBounds.yMax = topRightCorner.position.y;
		for (int i = 0; i < ballPrefabs.Count; i++) {
			typeCount.Add(0);
		}
	}

	/// <summary>
	/// The tutorial always plays level 1. A saved level past the last asset wraps to 1, and the
	/// wrapped value is saved.
	/// </summary>
	void OnEnable() {
        if (tutorialPanel.activeSelf)
        {
            this.isTutorialEnabled = true;
            level = 1;
        }
		else {
			level = PlayerPrefs.GetInt ("Level", 1);
		}
		if (level > levels.Length) {
			level = 1;
			PlayerPrefs.SetInt("Level", level);
		}

		levelText.text = level + "/" + levels.Length;
		// Sorting by asset name fixes which asset each level number loads, whatever order the
		// inspector array holds.
		this.levels = this.levels.OrderBy(go => go.name).ToArray();
		// Must run before NextBall, because GetRandBall draws from availableTypes, which LoadLevel
		// fills; indexing an empty list throws.
		LoadLevel (level);

		// The first call finds no nextBall and only spawns one; the second promotes it to
		// currentBall and spawns a fresh next.
		NextBall ();
		NextBall ();
		canShoot = true;
		backButton.transform.localScale = Vector3.one;

        if (isTutorialEnabled)
        {

            // Every container child of the current ball's type pulses, except the two queued
            // balls. Children are addressed by index, so the pulses rely on the container's child
            // order not changing.
            Ball.Type currentType = currentBall.type;
            for (int i = 0; i < ballContainer.childCount; i++)
            {

                if (ballContainer.GetChild(i).gameObject == currentBall.gameObject || ballContainer.GetChild(i).gameObject == nextBall.gameObject)
                {
                    continue;
                }

                Ball ball = ballContainer.GetChild(i).GetComponent<Ball>();
                if (ball.type == currentType)
                {
                    StartCoroutine(AnimateBalls(i));
				}
			}
		}
	}

	/// <summary>
	/// Pulses the child to 0.75 scale and back every half second until the first click after the
	/// tutorial panel has been scaled to zero.
	/// </summary>
	IEnumerator AnimateBalls(int i)
	{
		while (!hasClicked) {
			yield return new WaitForSeconds(0.25f);
			DalrilinAnimate.Tween(ballContainer.GetChild(i), Vector3.one, new Vector3(0.75f, 0.75f, 0.75f), CurveType.Acceleration, 0.25f);
			yield return new WaitForSeconds(0.25f);
			DalrilinAnimate.Tween(ballContainer.GetChild(i), new Vector3(0.75f, 0.75f, 0.75f), Vector3.one, CurveType.Acceleration, 0.25f);
		}
	}

	/// <summary>
	/// hasClicked is reset so a later tutorial run pulses again.
	/// </summary>
	void OnDisable () {
		this.hasClicked = false;

		// Clear Grid
		if (nextBall != null) Destroy(nextBall.gameObject);
		if (currentBall != null) Destroy(currentBall.gameObject);
		for (int i = 0; i < grid.Count; i++) {
			for (int j = 0; j < grid[i].Count; j++) {
				if (grid[i][j] == null) continue;
				Destroy(grid[i][j].gameObject);
			}
		}
		grid.Clear();
		ballsFlying.Clear();
		availableTypes.Clear();
		for (int i = 0; i < typeCount.Count; i++) {
			typeCount[i] = 0;
		}
		// Reset variables
		gameOver = false;
		shots = 0;
		score = 0;

		// Statistics
		time = 0.0f;
	}
#endregion

#region Updates
	void Update () {
		HandleTutorial();
		time += Time.deltaTime;
		DetectClick();
		UpdateCollision();
	}

	/// <summary>
	/// Reacts once to the tutorial panel closing: clearing the flag keeps the back-button pulse
	/// from starting twice.
	/// </summary>
	void HandleTutorial()
	{
		if (isTutorialEnabled && !tutorialPanel.activeSelf)
        {
            this.isTutorialEnabled = false;
			StartCoroutine(AnimateBackButton());
		}
	}

	/// <summary>
	/// Turns shooting off, then pulses the back button while this object stays active.
	/// GameUI.Back_OnClick only acts during the tutorial once canShoot is false.
	/// </summary>
	IEnumerator AnimateBackButton()
	{
		canShoot = false;
		while (gameObject.activeSelf)
		{
			yield return new WaitForSeconds(0.25f);
			DalrilinAnimate.Tween(backButton.transform, Vector3.one, new Vector3(0.75f, 0.75f, 0.75f), CurveType.Linear, 0.25f);
			yield return new WaitForSeconds(0.25f);
			DalrilinAnimate.Tween(backButton.transform, new Vector3(0.75f, 0.75f, 0.75f), Vector3.one, CurveType.Linear, 0.25f);
		}
	}

	void FixedUpdate () {
		UpdateCollision();
		UpdateScore();
	}
#endregion

#region Loading
	/// <summary>
	/// Level format: spaces are skipped, '-' adds an empty slot, a newline starts a row, and a
	/// digit adds a clone of that prefab index; other characters such as '\r' are ignored. index is
	/// 1-based. For example, "1-2\n30" gives rows [1, null, 2] and [3, 0].
	/// </summary>
	void LoadLevel(int index) {
		string level = levels[index - 1].text;
		grid.Add(new List<Ball>());
		for (int i = 0; i < level.Length; i++) {
			if (level[i] == ' ') continue;
			else if (level[i] == '-') grid[grid.Count - 1].Add(null);
			else if (level[i] == '\n') grid.Add(new List<Ball>());
			else if (level[i] >= '0' && level[i] <= '9') {
				// Subtracting 48, the character code of '0', turns the digit into a prefab index.
				int v = level[i] - 48;
                Ball newBall = ballPrefabs[v].Clone();
                newBall.transform.parent = ballContainer;
                grid[grid.Count - 1].Add(newBall);
				typeCount[v]++;
			}
		}
		// Positions are set only after parsing, since GetSlotPosition needs each row's final
		// length to pick its offset.
		for (int i = 0; i < grid.Count; i++) {
			for (int j = 0; j < grid[i].Count; j++) {
				if (grid[i][j] == null) continue;
				Vector3 position = GetSlotPosition(new Slot(j, i));
				grid[i][j].transform.position = position;
			}
		}
		// Only types that appear in the level become available for queued balls.
		for (int i = 0; i < typeCount.Count; i++) {
			if (typeCount[i] > 0) {
				availableTypes.Add(ballPrefabs[i]);
			}
		}
	}

	/// <summary>
	/// Columns are one diameter (0.62) apart and rows about 0.537 apart. A row with an odd ball
	/// count shifts right by one radius. For example, slot (2, 1) in a 9-ball row lands at x + 1.24
	/// + 0.31 = x + 1.55 and y − 0.537 from initialPosition.
	/// </summary>
	Vector3 GetSlotPosition(Slot slot) {
		Vector3 position = initialPosition.position;
		position.x += slot.x * ballRadius * 2;
		position.y -= slot.y * ballRadius * verticalStep;
		if (grid[slot.y].Count % 2 == 1) position.x += ballRadius;
		return position;
	}
#endregion

#region Shooting
	void DetectClick() {
		if (Input.GetMouseButtonDown(0)) {
            // A click counts for hasClicked only once the tutorial panel is scaled to zero on x,
            // which ends the AnimateBalls pulses.
            if (tutorialPanel.transform.localScale.x == 0.0f)
            {
                this.hasClicked = true;
            }
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The first collider hit decides the action; hits on other colliders do nothing.
			// Swapping does not check canShoot.
			if (Physics.Raycast(ray, out hit)) {
				if (hit.collider == backgroundCollider) {
					OnShoot(hit.point);
				} else if (hit.collider == swapCollider) {
					SwapBalls();
				}
			}
		}
	}

	void OnShoot(Vector3 target) {
		if (canShoot) {
			canShoot = false;
			// The aim ignores z. The target must be more than ballRadius (0.31) above the ball, so
			// a click 0.2 units above or lower is refused and canShoot is restored; canShoot
			// otherwise stays false until OnCollision, so only one ball flies at a time.
			Vector3 shootDir = target - currentBall.transform.position;
			shootDir.z = 0;

			// Cannot shoot straight backwards
			if (shootDir.y <= ballRadius) { canShoot = true; return; }
			// Shoot
			DalrilinAudio.Play("Shoot");
			shots++;
			shootDir.Normalize();
			currentBall.ApplyForce(shootDir * ballSpeed);
			// The ball is added before NextBall replaces currentBall, so the launched ball stays
			// tracked.
			ballsFlying.Add(currentBall);
			NextBall();
		}
	}

	/// <summary>
	/// Exchanges the two queued balls and sends each toward the other's holder; typeCount is
	/// unchanged because both stay queued.
	/// </summary>
	void SwapBalls() {
		Ball ball = currentBall;
		currentBall = nextBall;
		nextBall = ball;

		currentBall.SetTarget(currentBallPosition.position);
		nextBall.SetTarget(nextBallPosition.position);
	}

	void NextBall() {
		currentBall = nextBall;
		if (currentBall != null) {
			currentBall.SetTarget(currentBallPosition.position);
		}
        nextBall = GetRandBall();
		nextBall.transform.position = nextBallPosition.position;
	}

	/// <summary>
	/// Each spawned ball is counted at once, which is why typeCount includes queued balls before
	/// they reach the grid.
	/// </summary>
	Ball GetRandBall() {
		int i = Random.Range(0, availableTypes.Count);
        Ball newBall = availableTypes[i].Clone();
        newBall.transform.parent = ballContainer;
		typeCount[(int)newBall.type]++;
		return newBall;
	}
#endregion

#region Ball Collision
	void UpdateCollision() {
		for (int flyingBall = 0; flyingBall < ballsFlying.Count; flyingBall++) {
			bool hasCollided = false;
			// Collision with stationary balls.
			for (int slotY = 0; slotY < grid.Count; slotY++) {
				if (hasCollided) break;
				for (int slotX = 0; slotX < grid[slotY].Count; slotX++) {
					Slot slot = new Slot(slotX, slotY);
					if (IsSlotEmpty(slot)) continue;
					float sqrD = SqrDistance2D(ballsFlying[flyingBall].transform.position, GetSlotPosition(slot));
					// 0.3844 is 0.62 squared, one ball diameter, so contact is reported when
					// centres are closer than two radii, without a square root.
					if (sqrD < 0.3844f) {
						OnCollision(flyingBall);
						// OnCollision removed this entry, so the index steps back to visit the
						// ball that moved into its place.
						flyingBall--;
						hasCollided = true;
						break;
					}
				}
			}
			// Collision with game bounds.
			if (!hasCollided) {
				// A ball that comes within one radius of the top bound also attaches, which lets
				// it stick under an empty top row.
				if (ballsFlying[flyingBall].transform.position.y > gameBounds.yMax - ballRadius) {
					OnCollision(flyingBall);
				}
			}
		}
	}

	/// <summary>
	/// Method to handle events after a ball collides with another ball.
	/// </summary>
	/// <param name="flyingBallIndex">Index of the flying ball in ballsFlying.</param>
	void OnCollision(int flyingBallIndex) {
		DalrilinAudio.Play("Hit");
		Ball flyingBall = ballsFlying[flyingBallIndex];
		// The entry leaves ballsFlying before the slot is filled, so GetClosestEmptySlot never
		// sees it as an obstacle.
		flyingBall.ResetVelocity();
		ballsFlying.RemoveAt(flyingBallIndex);
		Slot slotFilled = FillSlot(flyingBall);
		bool hasKilled = KillAdjBalls(slotFilled);
        if (!hasKilled) {
			// A ball that stays attached in the bottom row ends the game. A ball that formed a
			// match has already been cleared and is not checked.
			if (slotFilled.y == grid.Count - 1) {
				gameOver = true;
			}
			// Only a surviving ball tweens to its slot centre; matched balls have already been
			// given forces by KillAdjBalls.
			flyingBall.SetTarget(GetSlotPosition(slotFilled));
		}
		if (gameOver || IsCleared) {
			StartCoroutine(LevelEndCoroutine(gameOver));
		} else {
			// The shot counter counts launches since the last spawned row; with the default of 10,
			// every tenth landing inserts a row.
			if (shots >= shotsToSpawn) {
				shots = 0;
				SpawnNewRow();
			}
			// The new row may have pushed a ball past the last row, which ends the game too.
			if (gameOver) StartCoroutine(LevelEndCoroutine(gameOver));
			else canShoot = true;
		}
	}

	/// <summary>
	/// Adds the ball to the grid.
	/// </summary>
	/// <param name="ball">Ball which collided with another.</param>
	Slot FillSlot(Ball ball) {
		// The ball goes into the nearest empty slot, which need not neighbour the ball it touched.
		Slot closestSlot = GetClosestEmptySlot(ball.transform.position);
		grid[closestSlot.y][closestSlot.x] = ball;
		return closestSlot;
	}

#region Slot methods
	/// <summary>
	/// Gets the closest slot with no ball from a position.
	/// </summary>
	/// <returns>The slot with no ball closest to position.</returns>
	/// <param name="position">Position in which we want to get the closest slot.</param>
	Slot GetClosestEmptySlot(Vector3 position) {
		// Scans every in-grid null slot by squared distance. Ties keep the first slot in
		// top-to-bottom, left-to-right order; if no slot is empty, the initial (0, 0) is returned.
		float min = System.Single.PositiveInfinity;
		Slot closest = new Slot(0, 0);
		for (int slotY = 0; slotY < grid.Count; slotY++) {
			for (int slotX = 0; slotX < grid[slotY].Count; slotX++) {
				Slot currentSlot = new Slot(slotX, slotY);
				if (!IsSlotEmpty(currentSlot)) continue;
				Vector3 currentSlotPos = GetSlotPosition(currentSlot);
				float d = SqrDistance2D(currentSlotPos, position);
				if (d < min) {
					min = d;
					closest.x = slotX;
					closest.y = slotY;
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// Determines whether the specified slot is in the grid and holds no ball.
	/// </summary>
	/// <returns><c>true</c> if the specified slot is empty; otherwise, <c>false</c>.</returns>
	/// <param name="slot">Slot.</param>
	bool IsSlotEmpty(Slot slot) {
		// Slots outside the grid count as not empty, so a search over empty slots never yields one
		// off the grid.
		if (!IsSlot(slot)) return false;
		if (grid[slot.y][slot.x] != null) return false;
		return true;
	}

	/// <summary>
	/// Determines whether the specified slot lies in the grid.
	/// </summary>
	/// <returns><c>true</c> if the specified slot is in the grid; otherwise, <c>false</c>.</returns>
	/// <param name="slot">Slot.</param>
	bool IsSlot(Slot slot) {
		// The column bound is checked per row because rows can differ in length.
		if (slot.x < 0 || slot.y < 0) return false;
		if (slot.y >= grid.Count) return false;
		if (slot.x >= grid[slot.y].Count) return false;
		return true;
	}
#endregion

#region Kill Balls
	/// <summary>
	/// Kills the adjacent balls.
	/// </summary>
	/// <returns><c>true</c>, if the adjacent balls were killed, <c>false</c> otherwise.</returns>
	bool KillAdjBalls(Slot slot) {
		List<FloatingText> floatingTexts = new List<FloatingText>();

		Vector3 origin = GetSlotPosition(slot);
		// The flood fill marks IsKilled on the landed ball and on every connected ball of its
		// type, and returns how many it marked, the landed ball included.
		int killed = KillAdjBallsRecursive (slot);

		bool hasKilled = killed >= 3;
		if (hasKilled) {
			// After linking, any ball neither killed nor reachable from row 0 is hanging loose,
			// and the loop below removes it along with the matched ones.
			KillUnlinkedBalls();
			int numFalling = 0;
			for (int i = 0; i < grid.Count; i++) {
				for (int j = 0; j < grid[i].Count; j++) {
					// Ignore empty slots & linked balls
					if (grid[i][j] == null || grid[i][j].IsLinked) continue;
					// Float Time calculation
					Vector3 displacement = this.grid[i][j].transform.position - origin;
					displacement.z = 0;
					// Removal is staggered by distance from the landed slot, at 0.1 per unit minus
					// 0.1: a ball 3 units away waits 0.2, and the landed ball itself gets −0.1.
					this.grid[i][j].SetWait (displacement.magnitude * 0.1f - 0.1f);
					if (this.grid [i][j].IsKilled) {
						// Floating text calculation
						FloatingText floatingText = this.floatingTextPrefab.Clone();
						floatingText.transform.position = GetSlotPosition (new Slot (j, i)) + new Vector3 (0, 0, -1);
						floatingText.transform.parent = ballContainer;
						floatingText.tm.color = grid [i] [j].Color;
						floatingText.StartFloat (displacement.magnitude * 0.1f - 0.1f);
						floatingTexts.Add (floatingText);

						// Giving killed balls momentum to create kill effect
						displacement.Normalize ();
						// Matched balls burst outward at three times the unit direction plus one
						// unit upward; loose balls only get an upward push before gravity pulls
						// them down.
						Vector2 killedForce = new Vector2 (displacement.x * 3, displacement.y * 3 + 1);
						this.grid [i] [j].ApplyForce (killedForce);
					}
					else {
						Vector2 unlinkedForce = new Vector2 (0, 1);
						this.grid [i] [j].ApplyForce (unlinkedForce);
						numFalling++;
					}
					// Send balls to the ground
					this.grid [i] [j].SetAcceleration (new Vector2 (0, -gravity));
					// Clear slot where ball was
					ClearSlot (new Slot (j, i));
				}
			}
			// Calculate score
			int points = (killed - 2) * (killed - 2) * 10;
			// Points grow with the square of the match size beyond two. For example, 5 matched
			// balls give 3 × 3 × 10 = 90, shown as 90 / 5 = 18 over each ball; loose balls add
			// nothing.
			score += points;
			int floatingPoints = points / killed;
			// The clip suffix is killed − 2, clamped to 1..6, so a match of 3 plays "Fall_01" and
			// one of 10 or more plays "Fall_06".
			DalrilinAudio.Play("Fall_0" + Mathf.Clamp(killed - 2, 1, 6) );
			foreach (FloatingText floatingText in floatingTexts) {
				floatingText.tm.text = floatingPoints.ToString();
			}
		}

		// Clear balls for next collision calculations
		for (int i = 0; i < grid.Count; i++) {
			for (int j = 0; j < grid[i].Count; j++) {
				if (IsSlotEmpty (new Slot (j, i))) {
					continue;
				}
				grid [i] [j].IsKilled = false;
				grid [i] [j].IsLinked = false;
			}
		}
		return hasKilled;
    }
    
	/// <summary>
	/// Depth-first fill that marks each ball before visiting its neighbours, so no ball is counted
	/// twice; the running count is threaded through the calls. For example, a landed ball touching
	/// two same-type balls that touch nothing else returns 3.
	/// </summary>
	int KillAdjBallsRecursive(Slot slot, int countInternal = 0) {
		grid[slot.y][slot.x].IsKilled = true;
		countInternal ++;
		List <Slot> adjSlots = GetAdjSlots(slot);
		for (int i = 0; i < adjSlots.Count; i++) {
			Slot currentSlot = new Slot(adjSlots[i].x, adjSlots[i].y);
			if (!IsSlot(currentSlot)) continue;		// Slot out of grid
			if (IsSlotEmpty(currentSlot)) continue;	// Empty slot, ignore
			// Check if balls aren't the same type
			if (grid[slot.y][slot.x].type != grid[adjSlots[i].y][adjSlots[i].x].type) continue;
			// Ignore killed or linked balls
			if (grid[adjSlots[i].y][adjSlots[i].x].IsKilled || grid[adjSlots[i].y][adjSlots[i].x].IsLinked) continue;
			countInternal = KillAdjBallsRecursive(currentSlot, countInternal);
		}
		return countInternal;
	}

	/// <summary>
	/// Each surviving ball in row 0 seeds a fill over balls of any type that stops at killed ones,
	/// leaving IsLinked set exactly on balls still connected to the top.
	/// </summary>
	void KillUnlinkedBalls() {
		for (int i = 0; i < grid[0].Count; i++) {
			Slot slot = new Slot(i, 0);
			if (IsSlotEmpty(slot)) continue;
			if (grid[0][i].IsKilled) continue;
			KillUnlinkedBallsRecursive(slot);
		}
	}

	void KillUnlinkedBallsRecursive(Slot slot) {
		grid[slot.y][slot.x].IsLinked = true;
		List <Slot> adjSlots = GetAdjSlots(slot);
		for (int i = 0; i < adjSlots.Count; i++) {
			Slot currentSlot = new Slot(adjSlots[i].x, adjSlots[i].y);
			if (!IsSlot(currentSlot)) continue;			// Slot out of grid
			if (IsSlotEmpty(currentSlot)) continue;		// Empty slot, ignore
			// Dead or linked balls, not our case
			if (grid[adjSlots[i].y][adjSlots[i].x].IsKilled || grid[adjSlots[i].y][adjSlots[i].x].IsLinked) continue;
			KillUnlinkedBallsRecursive(currentSlot);
		}
	}

	/// <summary>
	/// Adjacent (sides and corners) slots given a slot.
	/// </summary>
	/// <returns>The adjacent slots.</returns>
	/// <param name="slot">Slot.</param>
	List<Slot> GetAdjSlots(Slot slot) {
		// m is this row's length parity, and adjacent rows are taken to have the other parity, so
		// neighbours above and below sit at x−1+m and x+m. For example, x = 3 in a 9-ball row
		// touches x = 3 and x = 4 in the rows above and below. Slots off the grid can be returned;
		// callers filter them out.
		int m = grid[slot.y].Count % 2;
		List<Slot> adjSlots = new List<Slot>();
		adjSlots.Add(new Slot(slot.x-1,slot.y));
		adjSlots.Add(new Slot(slot.x+1,slot.y));
		adjSlots.Add(new Slot(slot.x-1+m,slot.y-1));
		adjSlots.Add(new Slot(slot.x+0+m,slot.y-1));
		adjSlots.Add(new Slot(slot.x-1+m,slot.y+1));
		adjSlots.Add(new Slot(slot.x+0+m,slot.y+1));
		return adjSlots;
	}

	/// <summary>
	/// Clears the slot.
	/// </summary>
	/// <param name="slot">Slot.</param>
	void ClearSlot(Slot slot) {
		// The type is read before the slot is nulled. When its count reaches zero, the prefab
		// leaves availableTypes, so no new ball uses a colour absent from both grid and queue.
		int typeInt = (int)grid[slot.y][slot.x].type;
		typeCount[typeInt]--;
		if (typeCount[typeInt] <= 0) {
			foreach (Ball type in availableTypes) {
				if ((int)type.type == typeInt) {
					availableTypes.Remove(type);
					break;
				}
			}
		}
        grid[slot.y][slot.x] = null;
    }
    #endregion
#endregion

#region Methods
    /// <summary>
    /// Spawns a new row of balls.
    /// </summary>
    private void SpawnNewRow() {
		// The new row copies row 1's length and offset, so the grid needs at least two rows. Its
		// balls start spawnHeight above initialPosition.
		const float spawnHeight = 1.073871f;
		DalrilinAudio.Play("AddRow");
		List<Ball> newLine = new List<Ball>();
		for (int i = 0; i < grid[1].Count; i++) {
			Ball ball = GetRandBall();
			Vector3 position = initialPosition.position;
            position.x += i * ballRadius * 2;
			position.y += spawnHeight;
            if (grid[1].Count % 2 == 1) position.x += ballRadius;
			ball.transform.position = position;
			newLine.Add(ball);
		}
		// Inserting at index 0 pushes every row down one, so all slot positions are recomputed and
		// each ball tweens to its new slot.
		grid.Insert(0, newLine);
		for (int i = 0; i < grid.Count; i++) {
			for (int j = 0; j < grid[i].Count; j++) {
				if (IsSlotEmpty(new Slot(j, i))) continue;
				grid[i][j].SetTarget(GetSlotPosition(new Slot(j, i)));
			}
		}
		// Any ball in the last row after the shift ends the game. Only when that row is empty is
		// RemoveLast applied, keeping the grid at its loaded height.
		for (int j = 0; j < grid[grid.Count - 1].Count; j++) {
			if (!IsSlotEmpty(new Slot (j, grid.Count - 1))) {
				gameOver = true;
			}
		}
		if (!gameOver) grid.RemoveLast();
	}

	/// <summary>
	/// Copies the score to its label on every physics step.
	/// </summary>
	void UpdateScore() {
		scoreText.text = score.ToString();
	}
#endregion

#region Aux
	// No need to calculate the sqrt
	float SqrDistance2D(Vector3 a, Vector3 b) {
		float x = b.x - a.x;
		float y = b.y - a.y;
		float sqrD = x*x + y*y;
		return sqrD;
	}
#endregion

#region Coroutines
	IEnumerator LevelEndCoroutine(bool isFailed) {
		// Locks Escape so GameUI cannot start its own back transition while the summary shows.
		GameUI.Instance.lockEscapeKey = true;
		DalrilinOverlay.Dim(status);
		SummaryUI.Instance.SetFailed(isFailed);
		SummaryUI.Instance.score.text = score.ToString();
		// Elapsed seconds are shown as minutes:seconds, each padded to two digits; 125.7 becomes
		// "02:05".
		SummaryUI.Instance.time.text = ((int)(time / 60)).ToString().PadLeft(2, '0') + ":" + ((int)time % 60).ToString().PadLeft(2, '0');
		if (isFailed) {
			SummaryUI.Instance.level.text = LocalizationManager.Instance.getString("LevelFailed");
			DalrilinAudio.Play("GameOver");
		} else {
			DalrilinAudio.Play("Victory");
			SummaryUI.Instance.level.text = LocalizationManager.Instance.getString("LevelCompleted");
			// Progress advances past the level played, but never back below the saved value, so
			// replaying level 1 in the tutorial keeps it.
			PlayerPrefs.SetInt("Level", System.Math.Max(PlayerPrefs.GetInt("Level", 1), level + 1));
		}
		DalrilinOverlay.Undim(status);
		// The game panel is hidden and its scale reset to one so the next show starts at full
		// size.
		GameUI.Instance.gameObject.SetActive(false);
		GameUI.Instance.transform.localScale = Vector3.one;
		SummaryUI.Instance.gameObject.SetActive(true);
        yield return DalrilinAnimate.Tween(SummaryUI.Instance.transform, new Vector3(0, 1, 1), Vector3.one, CurveType.Deceleration, 0.25f);
		yield break;
	}
#endregion
}
