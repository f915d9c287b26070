/*
 * Sets thruster, rudder, braking and NOS values each frame, either from a ShipAI on the same
 * object or from keyboard, gamepad or touch input. It also calls Tick and FixedTick on every
 * IUpdateOptimizer on this object and its children. Start picks the input source by whether a
 * ShipAI exists, and EnableAI and DisableAI switch it later.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerInput : MonoBehaviour
{
    public string verticalAxisName = "Vertical", horizontalAxisName = "Horizontal", brakeName = "Brake", nosInputName = "Jump";

    public float thruster;
    public float rudder;

    public bool braking;

    public bool nosInput;

    IUpdateOptimizer[] essentioalComponents;

    ShipAI shipAI;

    VehicleMovement movement;

    bool isAI;

    private void Start()
    {
        // Collected once in Start, so components added afterwards are never ticked.
        essentioalComponents = GetComponentsInChildren<IUpdateOptimizer>();
        shipAI = GetComponent<ShipAI>();
        movement=GetComponent<VehicleMovement>();
        isAI = shipAI != null;
    }

    public void EnableAI()
    {
        shipAI = GetComponent<ShipAI>();
        isAI = true;
    }

    public void DisableAI()
    {
        isAI = false;
    }

    void Update()
    {
        if (isAI)
        {
            AIForInput();
        }
        else
        {
            PlayerForInput();
        }
        for (int i = 0; i < essentioalComponents.Length; ++i)
            essentioalComponents[i].Tick();
    }

    void FixedUpdate()
    {
        for (int i = 0; i < essentioalComponents.Length; ++i)
            essentioalComponents[i].FixedTick();
    }

    void AIForInput()
    {
        shipAI.Tick(Time.deltaTime);
        thruster = shipAI.v;
        // AI steering is doubled, the same as the doubled tilt steering on mobile.
        rudder = shipAI.h * 2;
        braking = shipAI.brake;
    }

    void PlayerForInput()
    {
        if(Input.GetButtonDown("Cancel")&&Application.isEditor)
        {
            Application.Quit();
        }
        // While GameManager reports IsActiveGame, the driving inputs are zeroed, but nosInput
        // keeps its last value.
        if (GameManager.Instance != null && GameManager.Instance.IsActiveGame())
        {
            thruster = rudder = 0;
            braking = false;
            return;
        }
        thruster = Input.GetAxisRaw(verticalAxisName);
        rudder = Input.GetAxis(horizontalAxisName);
        braking = Input.GetButton(brakeName);
        nosInput=Input.GetButtonDown(nosInputName);

        // On phones and tablets the car always accelerates, tilting steers, and touches take the
        // place of the brake and NOS buttons.
        if(Application.platform==RuntimePlatform.Android|| Application.platform==RuntimePlatform.IPhonePlayer)
        {
            thruster=1;
            braking=false;
            nosInput=false;
            rudder=Input.acceleration.x*2;
            if(Input.touchCount>0)
            {
                for(int i=0;i<Input.touchCount;i++)
                {
                   Touch touch = Input.GetTouch(i);
                   // A touch on the left half of the screen brakes; lifting a touch on the right
                   // half fires NOS, but only when NOS is left and the car is on the ground.
                   if(touch.position.x<Screen.width/2f)
                     {
                         braking=true;
                     }
                    else if(movement.nosAmount>0&& movement.isOnGround&&thruster==1&&touch.phase==TouchPhase.Ended)
                    {
                         nosInput=true;
                    }
                }
            }            
         }
    }

}
