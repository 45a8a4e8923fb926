/*
 * Moves the player forward along its facing while running is on, and turns it 90 degrees about the
 * world vertical whenever SwipeInput sets a turn flag, clearing that flag. A jump is integrated by
 * hand with fixed gravity and lands back at the height it started from. A slide halves the box
 * collider's height for slideTime seconds. Jump and Slide do nothing unless the player is running
 * and not mid-jump, and a jump cancels a slide. Reset stops the player, faces it along the world's
 * forward, and undoes speed, jump and slide.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float speed = 10f;
    public float speedUpFactor = 2f;
    public float jumpSpeed = 10f;
    public float gravity = 20f;
    public float slideTime = 1f;

    [HideInInspector]
    public bool running;

    float currentSpeed, verticalSpeed, ground, slideTimer;
    bool jumping;
    BoxCollider box;
    Vector3 standSize, standCenter;

    void Awake()
    {
        box = GetComponent<BoxCollider>();
        standSize = box.size;
        standCenter = box.center;
        currentSpeed = speed;
    }

    void Update()
    {
        if (!running)
        {
            return;
        }

        if (SwipeInput.instance.leftTurn || SwipeInput.instance.rightTurn)
        {
            transform.Rotate(0, SwipeInput.instance.leftTurn ? -90 : 90, 0, Space.World);
            SwipeInput.instance.leftTurn = false;
            SwipeInput.instance.rightTurn = false;
        }

        Vector3 position = transform.position + transform.forward * currentSpeed * Time.deltaTime;
        if (jumping)
        {
            // Speed drops before the position moves. With jumpSpeed 10 and gravity 20, the player
            // peaks at about 2.5 after 0.5 s and lands after about 1 s.
            verticalSpeed -= gravity * Time.deltaTime;
            position.y += verticalSpeed * Time.deltaTime;
            if (position.y <= ground)
            {
                position.y = ground;
                jumping = false;
            }
        }
        transform.position = position;

        if (slideTimer > 0)
        {
            slideTimer -= Time.deltaTime;
            if (slideTimer <= 0)
            {
                ResetSlide();
            }
        }
    }

    public void ToggleRun()
    {
        running = !running;
    }

    public void Jump()
    {
        if (running && !jumping)
        {
            ResetSlide();
            jumping = true;
            ground = transform.position.y;
            verticalSpeed = jumpSpeed;
            SoundManager.instance.PlayJumpSound();
        }
    }

    public void Slide()
    {
        if (running && !jumping)
        {
            slideTimer = slideTime;
            // The height halves and the centre drops by a quarter of it, so the bottom stays put:
            // a 1 high box centred at 0 becomes 0.5 high, centred at -0.25, spanning -0.5 to 0.
            box.size = new Vector3(standSize.x, standSize.y / 2, standSize.z);
            box.center = standCenter - new Vector3(0, standSize.y / 4, 0);
            SoundManager.instance.PlaySlideSound();
        }
    }

    public void JumpReset()
    {
        if (jumping)
        {
            jumping = false;
            transform.position = new Vector3(transform.position.x, ground, transform.position.z);
        }
    }

    public void ResetSlide()
    {
        slideTimer = 0;
        box.size = standSize;
        box.center = standCenter;
    }

    public void SpeedUp()
    {
        currentSpeed = speed * speedUpFactor;
    }

    public void NormalSpeed()
    {
        currentSpeed = speed;
    }

    public void Reset()
    {
        running = false;
        transform.rotation = Quaternion.identity;
        NormalSpeed();
        JumpReset();
        ResetSlide();
    }
}
