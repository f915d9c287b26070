/*
 * Applies the selected car's saved look and turns its movement state into camera, post-processing,
 * sound and notification feedback. Start reads the CarData at DataHandler's selectedCarIndex and
 * sets stickers, rims, color, texture and optional parts from GlobalCarData's tables. Each Tick
 * while the car is active, it drives blur, camera shake, tilt, field of view and follow damping
 * from VehicleMovement, and eases Time.timeScale back toward 1. Hitting another Car during NOS
 * destroys that car with a short slow motion and a camera cut. Lap messages come from the static
 * Car.OnLapCleared event.
 */
using Cinemachine;
using UnityEngine;

[RequireComponent(typeof(VehicleMovement))]
public class VehicleVFX : VehicleAVFX, IUpdateOptimizer
{

    public Projector bonnetProjector;
    public Projector sideProjector;

    public GameObject[] horns;
    public GameObject[] protectionPlates;
    public GameObject[] topLights;
    public GameObject[] spoilers;

    MeshFilter[] wheelMeshes;
    RadialBlur radialBlur;
    ChromaticAbriation chromaticAbriation;
    CinemachineBasicMultiChannelPerlin cameraNoise;
    CinemachineTransposer virtualCam;
    CinemachineVirtualCamera virtualBase;
    LensSettings virtualLense;
    bool isInit;

    public static event Collided OnCollided;
    public delegate void Collided();

    /// <summary>
    /// Wheel MeshFilters are cached before Start so that ChangeCarRim can swap meshes there.
    /// </summary>
    private void Awake()
    {
        GetWheelMeshFilters();
    }

    /// <summary>
    /// Subscribing here pairs with OnDisable, so the static event holds no handler from a disabled
    /// or destroyed car.
    /// </summary>
    private void OnEnable()
    {
        Car.OnLapCleared += OnLapCleared;
    }


    private void OnDisable()
    {
        Car.OnLapCleared -= OnLapCleared;
    }

    public override void Start()
    {
        base.Start();

        radialBlur = FindObjectOfType<RadialBlur>();
        chromaticAbriation = FindObjectOfType<ChromaticAbriation>();

        cameraNoise = GameManager.Instance.virtualCamera.GetComponentInChildren<CinemachineBasicMultiChannelPerlin>();
        virtualCam = GameManager.Instance.virtualCamera.GetComponentInChildren<CinemachineTransposer>();
        virtualBase = GameManager.Instance.virtualCamera.GetComponentInChildren<CinemachineVirtualCamera>();

        ChangeBonnetSticker(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].bonnetSticker);
        ChangeSideSticker(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].sideSticker);
        ChangeCarRim(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].wheelRim);
        SetupCarColor();

        // An optional part index of -1 means nothing fitted and is skipped. Any other value
        // indexes the matching array, which must be long enough.
        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].horn != -1)
        {
            ChangeVisualObject(horns[DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].horn], DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].horn);
        }

        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].protectionPlate != -1)
        {
            ChangeVisualObject(protectionPlates[DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].protectionPlate], DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].protectionPlate);
        }

        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].spoiler != -1)
        {
            ChangeVisualObject(spoilers[DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].spoiler], DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].spoiler);
        }

        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].topLight != -1)
        {
            ChangeVisualObject(topLights[DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].topLight], DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].topLight);
        }


        isInit = true;
    }


    public override void FixedTick()
    {
        base.FixedTick();


    }

    public override void Tick()
    {
        // While the car is inactive nothing below runs, including the time-scale recovery.
        if (!movement.thisCar.isActive)
        {
            return;
        }
        base.Tick();

        if (movement.drifting)
        {
            NotificationManager.Instance.SmallNotifNormalScaleable("Drifting x" + Mathf.Round(movement.driftAmount), movement.drifting);
        }

        // Dividing by 10 means that at terminalVelocity the value is 0.1, giving blur intensity
        // 0.2 and noise amplitude 0.1.
        float speedPercentage = movement.speed / movement.terminalVelocity / 10;
        if (radialBlur != null)
        {
            radialBlur.intensity = speedPercentage * 2;

        }
        if (cameraNoise != null)
        {
            cameraNoise.m_AmplitudeGain = (speedPercentage);
        }

        if (virtualBase != null)
        {
            // Camera tilt follows steering up to 10 degrees, and the field of view eases to 80
            // while drifting and to 100 otherwise.
            virtualBase.m_Lens.Dutch = Mathf.Lerp(virtualBase.m_Lens.Dutch, movement.playerInput.rudder * 10, 5 * Time.deltaTime);
            float targetFovDrift = 100;
            if (movement.drifting)
            {
                targetFovDrift = 80;
            }

            virtualBase.m_Lens.FieldOfView = Mathf.Lerp(virtualBase.m_Lens.FieldOfView, targetFovDrift, 3 * Time.deltaTime);

        }
        if (chromaticAbriation != null)
        {
            if (Input.GetButtonDown("Jump"))
            {

                chromaticAbriation.intensity = 0.013f;
                GameManager.Instance.ChangeVirtualCameraState(1);
            }

            if (chromaticAbriation.intensity != 0.001f)
            {
                // The aberration spike decays toward 0.001 at an effective rate of Time.deltaTime,
                // because 5 * 0.2 = 1.
                chromaticAbriation.intensity = Mathf.Lerp(chromaticAbriation.intensity, 0.001f, 5 * Time.deltaTime * 0.2f);
            }
        }

        float frameAmount = 0.05f;

        if (movement.onNOS)
        {
            frameAmount = 0.1f;
        }

        // Higher Z damping on NOS (0.1 instead of 0.05) makes the camera trail further behind.
        virtualCam.m_ZDamping = Mathf.Lerp(virtualCam.m_ZDamping, frameAmount, 5 * Time.deltaTime);

        if (!GameManager.Instance.pause)
        {
            // Raises the time scale by 0.5 per real second, up to 1. fixedDeltaTime follows it, so
            // physics keeps 50 steps per real second during slow motion.
            Time.timeScale += (0.5f * Time.unscaledDeltaTime);
            Time.timeScale = Mathf.Clamp(Time.timeScale, 0, 1f);
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
        }

        if (movement.drifting || movement.onNOS)
        {

            movement.shakeAmount = 1.5f;
        }
        else
        {

            movement.shakeAmount = 0.7f;
        }

        PlayerCanvas.Instance.wrongWay.SetActive(movement.thisCar.wrongWay);
    }

    void OnCollisionEnter(Collision other)
    {
        GameManager.Instance.perfectTimer = 0;
        movement.driftAmount = 0;
        // Every collision resets the perfect timer and the drift score, and plays the grind effect
        // at the first contact point.
        wallGrind.transform.position = other.contacts[0].point;
        wallGrind.Play();

        var tempCar = other.collider.GetComponentInParent<Car>();
        // The impact sound needs a relative speed above 30 and a contact normal more than 100
        // degrees from the car's forward.
        if (other.relativeVelocity.magnitude > 30 && Vector3.Angle(transform.forward, other.contacts[0].normal) > 100)
        {
            SoundManager.Instance.PlayAudio(SoundManager.Instance.carImapact);
        }

        if (OnCollided != null)
        {
            OnCollided.Invoke();
        }
        if (tempCar != null && movement.onNOS)

        {
            GameObject deadCar = tempCar.DestroyCarReturn();
            deadCar.GetComponentInChildren<MeshRenderer>().material.SetFloat("_SliceAmount", 0);
            deadCar.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", tempCar.GetComponent<VehicleAVFX>().col);
            GameManager.Instance.currentCamera.LookAt = deadCar.transform;

            Time.timeScale = 0.01f;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;

            PlayerRunTimeData.Instance.takeDowns++;
            NotificationManager.Instance.SmallNotifNormal("TakeDown x 1");
            NotificationManager.Instance.ShowMainNotification("Racer TakeDown");
            SoundManager.Instance.PlayAudio(SoundManager.Instance.carEliminated);
            // Invoke counts scaled time. Starting at 0.01 and rising 0.5 per real second, 0.4
            // scaled seconds pass after about 1.2 real seconds (0.01t + 0.25t² = 0.4), as long as
            // Tick keeps raising the scale.
            Invoke("ResetCamera", 0.4f);
        }
    }

    void OnCollisionStay(Collision col)
    {
        // Fires on every physics frame of contact, and the base class handling runs afterwards.
        NotificationManager.Instance.SmallNotifNormalScaleable("Collision", true);
        GameManager.Instance.perfectTimer = 0;
        base.OnCollisionStay(col);
    }

    void ResetCamera()
    {
        GameManager.Instance.currentCamera.LookAt = transform;
    }

    /// <summary>
    /// Index -1 hides the projector, and any other value selects a texture from
    /// GlobalCarData.bonnetStickers.
    /// </summary>
    void ChangeBonnetSticker(int index)
    {
        bonnetProjector.enabled = true;
        if (index == -1)
        {
            bonnetProjector.enabled = false;
            return;
        }
        bonnetProjector.material.SetTexture("_ShadowTex", GlobalCarData.Instance.bonnetStickers[index]);
    }


    void ChangeSideSticker(int index)
    {
        Debug.Log(index);
        sideProjector.enabled = true;
        if (index == -1)
        {
            sideProjector.enabled = false;
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].sideSticker = index;
            return;
        }
        sideProjector.material.SetTexture("_ShadowTex", GlobalCarData.Instance.sideStickers[index]);
    }


    /// <summary>
    /// Sets only the first four wheel meshes, so the car needs at least four wheels. The index is
    /// used as-is, so the default rim of 0 is the first entry.
    /// </summary>
    void ChangeCarRim(int index)
    {
        for (int i = 0; i < 4; i++)
        {

            wheelMeshes[i].mesh = GlobalCarData.Instance.wheelsRims[index];
        }
    }


    /// <summary>
    /// Only ever activates an object, so parts that are not chosen keep whatever active state the
    /// prefab gives them.
    /// </summary>
    void ChangeVisualObject(GameObject obj, int index)
    {
        if (index == -1)
        {
            return;
        }

        if (obj != null)
        {
            obj.SetActive(true);

        }
    }

    void GetWheelMeshFilters()
    {
        wheelMeshes = new MeshFilter[wheels.Length];

        for (int i = 0; i < wheels.Length; i++)
        {
            wheelMeshes[i] = wheels[i].GetComponent<MeshFilter>();
        }
    }

    void SetupCarColor()
    {
        var meshRends = transform.GetComponentInChildren<MeshRenderer>();
        // The color index selects a palette that supplies both the base and fresnel colors.
        meshRends.material.SetColor("_Color", GlobalCarData.Instance.colorPallets[DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].color].baseColor);
        meshRends.material.SetColor("_FresnelColor", GlobalCarData.Instance.colorPallets[DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].color].frenselColor);

        int textureIndex = DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].texture;

        if (textureIndex == -1)
        {
            meshRends.material.SetTexture("_MainTex", baseTexture);
        }
        else
        {
            meshRends.material.SetTexture("_MainTex", GlobalCarData.Instance.carTextures[textureIndex]);

        }
    }


    void OnLapCleared(Car car)
    {
        if (car.CarType == Car.type.player)
        {
            string text = string.Empty;

            // With lapsCount 3, lap 1 shows "Lap 1", lap 2 shows "FinalLap" and lap 3 shows
            // "Finished".
            if (car.currentLap == GameManager.Instance.lapsCount - 1)
            {
                text = "FinalLap";
            }
            else if (car.currentLap == GameManager.Instance.lapsCount)
            {
                text = "Finished";
            }
            else
            {
                text = "Lap " + car.currentLap;
            }
            NotificationManager.Instance.ShowMainNotification(text);

            // Seconds and tenths are not zero-padded, so 65.3 shows as "1:5:3".
            int minutes = Mathf.FloorToInt(car.totalLapTime / 60f);
            int seconds = Mathf.FloorToInt(car.totalLapTime % 60f);
            int tenths = Mathf.FloorToInt(car.totalLapTime * 10f % 10f);
            NotificationManager.Instance.SmallNotifNormal("Lap Time " + minutes + ":" + seconds + ":" + tenths);
        }
    }
}
