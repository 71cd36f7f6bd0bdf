using UnityEngine;

/// <summary>
/// A ball of the grid, in flight or falling. It rests, glides to a target, or moves by its velocity
/// and acceleration, bouncing off the side walls; below the game bounds it destroys itself.
/// </summary>
public class Ball : MonoBehaviour {
	/// <summary>
	/// Prefab i in Game.ballPrefabs is of type i.
	/// </summary>
	public enum Type { Red, Green, Blue, Yellow, Purple }
	static readonly Color[] colors = { Color.red, Color.green, Color.blue, Color.yellow, new Color(0.6f, 0.2f, 0.8f) };

	/// <summary>
	/// Speed, in units a second, at which a ball glides to its target.
	/// </summary>
	const float glideSpeed = 8f;
	public Type type;

	public bool IsKilled { get; set; }
	public bool IsLinked { get; set; }
	public Color Color { get { return colors[(int)type]; } }

	Vector3 velocity;
	Vector3 acceleration;
	float wait;
	bool isGliding;
	Vector3 target;

	public void ApplyForce(Vector3 force) {
		velocity += force;
		isGliding = false;
	}

	public void ResetVelocity() {
		velocity = Vector3.zero;
	}

	public void SetAcceleration(Vector3 acceleration) {
		this.acceleration = acceleration;
	}

	public void SetWait(float seconds) {
		wait = seconds;
	}

	public void SetTarget(Vector3 position) {
		target = position;
		isGliding = true;
	}

	void Update() {
		if (wait > 0) {
			wait -= Time.deltaTime;
			return;
		}
		if (isGliding) {
			transform.position = Vector3.MoveTowards(transform.position, target, glideSpeed * Time.deltaTime);
			return;
		}
		velocity += acceleration * Time.deltaTime;
		Vector3 position = transform.position + velocity * Time.deltaTime;
		// Bounces off the side walls, one radius in.
		if ((position.x < Game.gameBounds.xMin + Game.ballRadius && velocity.x < 0) || (position.x > Game.gameBounds.xMax - Game.ballRadius && velocity.x > 0)) {
			velocity.x = -velocity.x;
		}
		transform.position = position;
		if (position.y < Game.gameBounds.yMin) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// A ball still falling when the game screen closes goes with it.
	/// </summary>
	void OnDisable() {
		Destroy(gameObject);
	}
}
