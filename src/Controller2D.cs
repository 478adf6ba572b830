/*
 * Moves an object by a given amount after casting rays from just inside its box along the move:
 * horizontal rays first, then vertical ones shifted by the clipped x move. Each hit shortens the
 * later rays. Hits on collisionMask clip the move and set the side flags in collisions, which Move
 * clears at the start of each call. A Through platform never blocks sideways or upward. A downward
 * input of -1 drops the object through it for half a second, using fallingThroughPlatform and an
 * Invoke.
 */
using UnityEngine;

/// <summary>
/// Moves the object by rays cast from inside its box, stopped by the solid colliders on collisionMask,
/// and records on which sides the move met something. A one-way platform (tag Through) is passed going
/// up, and dropped through while input.y is -1.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class Controller2D : MonoBehaviour
{
    public struct CollisionInfo
    {
        public bool above, below;
        public bool left, right;
    }

    public LayerMask collisionMask;
    /// <summary>
    /// Rays start this far inside the box, so they still hit a wall the box is touching.
    /// </summary>
    public float skinWidth = .015f;
    public int horizontalRayCount = 4;
    public int verticalRayCount = 4;

    [HideInInspector]
    public BoxCollider2D boxcollider;
    public CollisionInfo collisions;
    int faceDir = 1;
    bool fallingThroughPlatform;

    void Awake()
    {
        boxcollider = GetComponent<BoxCollider2D>();
    }

    public void Move(Vector2 moveAmount, Vector2 input, bool standingOnPlatform)
    {
        collisions = new CollisionInfo();
        if (moveAmount.x != 0)
            faceDir = moveAmount.x > 0 ? 1 : -1;

        // Sides are checked in the last moved direction even with no x move, so contact with a wall
        // holds while the player is pressed to it.
        HorizontalCollisions(ref moveAmount);
        if (moveAmount.y != 0)
            VerticalCollisions(ref moveAmount, input);

        transform.position += (Vector3)moveAmount;
        // The caller's flag overrides the rays for below.
        if (standingOnPlatform)
            collisions.below = true;
    }

    Bounds InnerBounds()
    {
        Bounds bounds = boxcollider.bounds;
        bounds.Expand(skinWidth * -2);
        return bounds;
    }

    void HorizontalCollisions(ref Vector2 moveAmount)
    {
        Bounds bounds = InnerBounds();
        float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
        // A tiny or zero move still casts two skin widths, 0.03 by default, so a wall right beside
        // the box is still found.
        if (Mathf.Abs(moveAmount.x) < skinWidth)
            rayLength = 2 * skinWidth;

        for (int i = 0; i < horizontalRayCount; i++)
        {
            Vector2 origin = new Vector2(faceDir == -1 ? bounds.min.x : bounds.max.x, bounds.min.y + bounds.size.y * i / (horizontalRayCount - 1));
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.right * faceDir, rayLength, collisionMask);
            // A Through platform never blocks a sideways move.
            if (!hit || hit.collider.tag == "Through")
                continue;

            moveAmount.x = (hit.distance - skinWidth) * faceDir;
            // Later rays only look as far as this hit, so the nearest hit sets the move.
            rayLength = hit.distance;
            collisions.left = faceDir == -1;
            collisions.right = faceDir == 1;
        }
    }

    void VerticalCollisions(ref Vector2 moveAmount, Vector2 input)
    {
        Bounds bounds = InnerBounds();
        float directionY = moveAmount.y > 0 ? 1 : -1;
        float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

        for (int i = 0; i < verticalRayCount; i++)
        {
            // Starts from where the clipped x move leaves the box.
            Vector2 origin = new Vector2(bounds.min.x + bounds.size.x * i / (verticalRayCount - 1) + moveAmount.x, directionY == -1 ? bounds.min.y : bounds.max.y);
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up * directionY, rayLength, collisionMask);
            if (!hit)
                continue;

            if (hit.collider.tag == "Through")
            {
                // Passes through going up, while already inside the platform (distance 0), or
                // during a drop.
                if (directionY == 1 || hit.distance == 0 || fallingThroughPlatform)
                    continue;
                if (input.y == -1)
                {
                    fallingThroughPlatform = true;
                    Invoke("ResetFallingThroughPlatform", .5f);
                    continue;
                }
            }

            moveAmount.y = (hit.distance - skinWidth) * directionY;
            rayLength = hit.distance;
            collisions.below = directionY == -1;
            collisions.above = directionY == 1;
        }
    }

    void ResetFallingThroughPlatform()
    {
        fallingThroughPlatform = false;
    }
}
