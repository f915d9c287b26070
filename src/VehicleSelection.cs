/*
 * Runs a vehicle showcase screen. Choosing a car shows only its model, plays a dissolve-in, loads
 * its stats into sliders, and reapplies its saved colour, stickers, rims, lights, plates, spoiler,
 * horn and texture from DataHandler's save data. Purchases share one pattern: the chosen index of
 * an unowned item waits in a private field while MainMenu's confirmation panel or sticker buy
 * button is bound to a handler. That handler charges the balance, marks the item owned and calls
 * the matching Change method again, which then applies it. Stat upgrades bind one of four handlers
 * to MainMenu's upgrade button and price each step on a logarithmic curve. Per-car state is read
 * and written through DataHandler.Instance.selectedCarIndex, so ChangeVehicle sets it before any
 * accessory method runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

public class VehicleSelection : MonoBehaviour
{
    /// <summary>
    /// vehicleShowCase, both projector arrays, carWheels, spoilers, horns, plates, lights and
    /// baseTexture are all indexed by car index, so each needs an entry for every car in carData,
    /// in the same order.
    /// </summary>
    public GameObject[] vehicleShowCase;
    public Projector[] bonnetProjectors;
    public Projector[] sideProjectors;
    public Slider accelSlider;
    public Slider speedSlider;
    public Slider handelingSlider;
    public Slider nosSlider;
    /// <summary>
    /// upgradeTxt shows the price of the next upgrade step or MAX; buyShip shows the price of the
    /// car on display.
    /// </summary>
    public Text upgradeTxt, buyShip;
    public Button buyButton;
    /// <summary>
    /// These buttons follow ownership of the shown car: SetupLockedButtons makes them interactable
    /// only when UnlockCar reports the car both unlocked and bought.
    /// </summary>
    public Button[] lockedBtns;
    /// <summary>
    /// Null entries are allowed; DisableAllCustomization skips them.
    /// </summary>
    public GameObject[] customizations;

    public GameObject freeModeButton;
    public GameObject careerButton;

    [Space(10)]
    public GameObject lockImage;
    public ParticleSystem carChangeEffect;

    [Space(10)]
    public Image upgradeImage;
    public Sprite[] upgradeSprites;

    /// <summary>
    /// carIndex is reloaded from selectedCarIndex at the start of every upgrade method and
    /// SetPrices, so it is only a working copy. price keeps the shown car's price from UnlockCar
    /// until BuyCar charges it.
    /// </summary>
    private int carIndex, price;
    /// <summary>
    /// These indices record which unowned item is on offer, because the confirm listeners take no
    /// argument and read them back when the purchase is approved.
    /// </summary>
    private int bonnetStickerIndex;
    private int sideStickerIndex;
    private int rimIndex;
    private int hornIndex;
    private int spoilerIndex;
    private int toplightIndex;
    private int plateIndex;
    private int textureIndex;

    //Dissolve Info
    private Material[] dissolveMats;

    //CarColor
    public ColorPickerControl primaryPicker, secondaryPicker;
    public ColorPallets[] colorPallets;

    public WheelRims[] carWheels;
    public CarSpoilers[] spoilers;
    public CarHorns[] horns;
    public ProtectionPlates[] plates;
    public TopLights[] lights;
    public Texture[] baseTexture;



    #region Start
    void Start()
    {
        // The saved selection is copied into selectedCarIndex before ChangeVehicle, which writes
        // it to both places again; the upgrade panel then opens on speed (id 0).
        DataHandler.Instance.selectedCarIndex = DataHandler.Instance.data.selectedCar;
        ChangeVehicle(DataHandler.Instance.data.selectedCar);
        SetupUpgradeImage(0);
    }
    #endregion
    #region Vehicle Selection
    public void ChangeVehicle(int index)
    {
        // Every car is deactivated and only the chosen one is reactivated, so one model is visible
        // at a time; an index outside vehicleShowCase throws here before any state is written.
        for (int i = 0; i < vehicleShowCase.Length; i++)
        {
            vehicleShowCase[i].SetActive(false);
        }
        vehicleShowCase[index].SetActive(true);
        SetupSpecs(index);
        // The dissolve runs as a coroutine over the next frames, while the rest of this method
        // finishes in the same frame.
        StartCoroutine(DissolveEffect(index));
        // This must come before the accessory calls below, because each Change method reads
        // selectedCarIndex rather than taking a car argument.
        DataHandler.Instance.selectedCarIndex = index;
        DataHandler.Instance.data.selectedCar = index;
        SetupCarColor(index);
        // Saved choices are replayed one by one. The sticker, horn, light, plate, spoiler and
        // texture methods treat -1 as none, but ChangeCarRim has no such case and needs a valid
        // index.
        ChangeBonnetSticker(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].bonnetSticker);
        ChangeSideSticker(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].sideSticker);
        ChangeCarRim(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].wheelRim);
        ChangeTopLights(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].topLight);
        ChangeProtectionPlates(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].protectionPlate);
        ChangeSpoiler(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].spoiler);
        ChangeHorn(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].horn);
        ChangeCarTexture(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].texture);
        // UnlockCar runs last. Several accessory calls clear okBtn listeners, and running it after
        // them keeps the BuyCar listener that CheckForBuy attaches.
        SetupLockedButtons(UnlockCar(index));
    }
    private System.Collections.IEnumerator DissolveEffect(int id)
    {
        carChangeEffect.Play();
        // Renderers are collected from the chosen car and its children once, before the loop
        // starts.
        MeshRenderer[] renders = vehicleShowCase[id].GetComponentsInChildren<MeshRenderer>();
        float dissolve = 1f;
        // The value drops by 1 per second, so the effect lasts about a second. At 60 fps it falls
        // by about 0.0167 per frame, and since the test comes before the decrement, the last value
        // written is slightly below 0.
        while (dissolve >= 0)
        {
            dissolve -= 1 * Time.deltaTime;
            for (int i = 0; i < renders.Length; i++)
            {
                // Writing sharedMaterial changes the material shared by every renderer that uses
                // it, not a per-renderer copy, and the emission is written as 2.5 on each frame.
                renders[i].sharedMaterial.SetFloat("_SliceAmount", dissolve);
                renders[i].sharedMaterial.SetFloat("_EmissionAmount", 2.5f);
            }
            yield return null;
        }
    }
    #endregion
    #region BuyCar

    /// <summary>
    /// Returns true only when the car is both unlocked and bought. The buy button is always shown
    /// first. It is interactable only for unlocked cars and is hidden again once bought, so a
    /// locked car shows its price on a disabled button. Both branches refresh price and the click
    /// listeners through CheckForBuy.
    /// </summary>
    public bool UnlockCar(int id)
    {
        bool carUnlocked = DataHandler.Instance.data.carData[id].unlocked;
        bool bought = DataHandler.Instance.data.carData[id].bought;
        if (!carUnlocked)//Car is Locked
        {
            buyButton.gameObject.SetActive(true);
            buyButton.interactable = false;
            price = DataHandler.Instance.data.carData[id].price;
            buyShip.text = price.ToString();
            CheckForBuy();
        }
        else//Car is unlocked
        {
            buyButton.gameObject.SetActive(true);
            buyButton.interactable = true;
            price = DataHandler.Instance.data.carData[id].price;
            buyShip.text = price.ToString();
            CheckForBuy();
            if (bought)
            {
                buyButton.gameObject.SetActive(false);
            }
        }
        return (carUnlocked && bought);
    }
    /// <summary>
    /// When unlocked, the locked buttons are enabled in white and the lock image is hidden;
    /// otherwise they are greyed and it is shown.
    /// </summary>
    private void SetupLockedButtons(bool unlocked)
    {
        for (int i = 0; i < lockedBtns.Length; i++)
        {
            lockedBtns[i].interactable = unlocked;
            if (!unlocked)
            {
                lockedBtns[i].image.color = Color.gray;
            }
            else
            {
                lockedBtns[i].image.color = Color.white;
            }
        }
        lockImage.SetActive(!unlocked);
    }
    private void CheckForBuy()
    {
        // Old listeners are cleared so repeated calls from ChangeVehicle don't stack handlers. In
        // the cannot-buy branch the ok button is left with no listener at all.
        buyButton.onClick.RemoveAllListeners();
        MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
        int bal = DataHandler.Instance.data.balance;
        // A balance equal to the price is enough: with balance 1000 and price 1000 the
        // confirmation path is bound.
        if (bal >= price)//Can Buy
        {
            // The text is set now, but the confirmation panel opens only when buyButton is
            // clicked.
            MainMenu.Instance.confirmationString = "Are You Sure <color=blue>$" + price + "</color>";
            buyButton.onClick.AddListener(ConfirmationPanel);
            MainMenu.Instance.okBtn.onClick.AddListener(BuyCar);
        }
        else//Cannot Buy
        {
            buyButton.onClick.AddListener(InsufficentBalance);
        }
    }
    /// <summary>
    /// Runs from the confirmation ok button. Marking the car unlocked and bought makes UnlockCar
    /// hide the buy button and return true. price still holds the value stored when this car was
    /// shown, and ChangeVehicle then rebuilds the display, which enables the locked buttons.
    /// </summary>
    private void BuyCar()
    {
        DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].unlocked = true;
        DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].bought = true;
        if (UnlockCar(DataHandler.Instance.selectedCarIndex))
        {
            Debug.Log("CarsUnlocked");
        }
        DataHandler.Instance.DecreamentBalance(price);
        ChangeVehicle(DataHandler.Instance.selectedCarIndex);
    }
    private void InsufficentBalance()
    {
        MainMenu.Instance.insuffecientPanel.SetActive(true);
    }
    private void ConfirmationPanel()
    {
        MainMenu.Instance.confirmationPanel.SetActive(true);
    }
    #endregion
    #region UpdateCarSpecs
    /// <summary>
    /// Sliders mirror the saved stats. A slider clamps a value beyond its range, so a stat raised
    /// past the slider's maximum shows as full while the saved value keeps growing.
    /// </summary>
    private void SetupSpecs(int index)
    {
        CarData data = DataHandler.Instance.data.carData[index];
        accelSlider.value = data.carAccel;
        speedSlider.value = data.carSpeed;
        handelingSlider.value = data.handelling;
        nosSlider.value = data.nos;
    }
    #endregion
    #region UpgradeCarSpecs
    /// <summary>
    /// All four upgrade methods share the same steps: stop after four upgrades, price the current
    /// step, and on success raise the stat, bump the count, show the next price, refresh the
    /// sliders and charge. Speed gains 5 per step.
    /// </summary>
    private void UpgradeSpeed()
    {
        carIndex = DataHandler.Instance.selectedCarIndex;
        // At count 4 the label reads MAX and nothing is charged, so each count stays in the range
        // 0 to 4.
        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].SpeedUpgradeCount >= 4)
        {
            upgradeTxt.text = "MAX";
            return;
        }
        int balance = DataHandler.Instance.data.balance;
        // Cost is charged from the current count before it is incremented: count 0 gives log13(1)
        // = 0, so the first speed upgrade is free; count 1 gives 1500 * log13(2), about 405,
        // rounded as the label is.
        int cost = Mathf.RoundToInt(1500 * Mathf.Log(DataHandler.Instance.data.carData[carIndex].SpeedUpgradeCount + 1, 13));
        if (balance < cost)
        {
            // On a failed check only the insufficient-balance panel opens; stats, count and
            // balance are left untouched.
            InsufficentBalance();
        }
        else
        {
            DataHandler.Instance.data.carData[carIndex].carSpeed += 5f;
            DataHandler.Instance.data.carData[carIndex].SpeedUpgradeCount++;
            // SetPrices receives the incremented count, so the label now shows the next step's
            // cost, or MAX after the fourth upgrade.
            SetPrices(1500, 13, DataHandler.Instance.data.carData[carIndex].SpeedUpgradeCount);
            SetupSpecs(carIndex);
            DataHandler.Instance.DecreamentBalance(cost);
        }
    }
    private void UpgradeAccel()
    {
        carIndex = DataHandler.Instance.selectedCarIndex;
        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].AccelUpgradeCount >= 4)
        {
            upgradeTxt.text = "MAX";
            return;
        }
        int balance = DataHandler.Instance.data.balance;
        // Acceleration uses base 12 and multiplier 1700. Count 0 costs 0, count 1 costs 1700 ×
        // log12(2) ≈ 474, and count 3 costs 1700 × log12(4) ≈ 948.
        int cost = Mathf.RoundToInt(1700 * Mathf.Log(DataHandler.Instance.data.carData[carIndex].AccelUpgradeCount + 1, 12));
        if (balance < cost)
        {
            InsufficentBalance();
        }
        else
        {
            // Acceleration gains 2 per step.
            DataHandler.Instance.data.carData[carIndex].carAccel += 2f;
            DataHandler.Instance.data.carData[carIndex].AccelUpgradeCount++;
            SetPrices(1700, 12, DataHandler.Instance.data.carData[carIndex].AccelUpgradeCount);
            SetupSpecs(carIndex);
            DataHandler.Instance.DecreamentBalance(cost);
        }
    }
    private void UpgradeHandelling()
    {
        carIndex = DataHandler.Instance.selectedCarIndex;
        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].HandllingUpgradeCount >= 4)
        {
            upgradeTxt.text = "MAX";
            return;
        }
        int balance = DataHandler.Instance.data.balance;
        // Handling uses base 7. Count 1 costs 1500 × log7(2) ≈ 534 and count 3 costs 1500 ×
        // log7(4) ≈ 1069, so it grows faster than speed at the same multiplier.
        int cost = Mathf.RoundToInt(1500 * Mathf.Log(DataHandler.Instance.data.carData[carIndex].HandllingUpgradeCount + 1, 7));
        if (balance < cost)
        {
            InsufficentBalance();
        }
        else
        {
            // Handling gains 0.2 per step.
            DataHandler.Instance.data.carData[carIndex].handelling += 0.2f;
            DataHandler.Instance.data.carData[carIndex].HandllingUpgradeCount++;
            SetPrices(1500, 7, DataHandler.Instance.data.carData[carIndex].HandllingUpgradeCount);
            SetupSpecs(carIndex);
            DataHandler.Instance.DecreamentBalance(cost);
        }
    }
    private void UpgradeNos()
    {
        carIndex = DataHandler.Instance.selectedCarIndex;
        if (DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].nosUpgradeCount >= 4)
        {
            upgradeTxt.text = "MAX";
            return;
        }
        int balance = DataHandler.Instance.data.balance;
        // Nitro uses base 13 and multiplier 2200. Count 3 costs 2200 × log13(4) ≈ 1189.
        int cost = Mathf.RoundToInt(2200 * Mathf.Log(DataHandler.Instance.data.carData[carIndex].nosUpgradeCount + 1, 13));
        if (balance < cost)
        {
            InsufficentBalance();
        }
        else
        {
            // Nitro gains 0.2 per step.
            DataHandler.Instance.data.carData[carIndex].nos += 0.2f;
            DataHandler.Instance.data.carData[carIndex].nosUpgradeCount++;
            SetPrices(2200, 13, DataHandler.Instance.data.carData[carIndex].nosUpgradeCount);
            SetupSpecs(carIndex);
            DataHandler.Instance.DecreamentBalance(cost);
        }
    }
    /// <summary>
    /// The id selects the stat (0 speed, 1 acceleration, 2 handling, 3 nitro) and also indexes
    /// upgradeSprites, so the sprite order must match. The sprite is shown at its native size and
    /// the upgrade button is rebound.
    /// </summary>
    public void SetupUpgradeImage(int id)
    {
        upgradeImage.sprite = upgradeSprites[id];
        upgradeImage.SetNativeSize();
        ChangeUpgradeSetup(id);
    }
    private void ChangeUpgradeSetup(int idUp)
    {
        // The button is cleared first so a click runs only the chosen stat's handler. An id
        // outside 0 to 3 leaves the button with no listener and the label unchanged.
        MainMenu.Instance.carUpgradeBtn.onClick.RemoveAllListeners();
        carIndex = DataHandler.Instance.selectedCarIndex;
        switch (idUp)
        {
            case 0:
                MainMenu.Instance.carUpgradeBtn.onClick.AddListener(UpgradeSpeed);
                Debug.Log("Upgrade speed");
                // The multiplier and base passed here must match those in the matching Upgrade
                // method, or the label would differ from the amount charged.
                SetPrices(1500, 13, DataHandler.Instance.data.carData[carIndex].SpeedUpgradeCount);
                break;
            case 1:
                MainMenu.Instance.carUpgradeBtn.onClick.AddListener(UpgradeAccel);
                Debug.Log("Upgrade accel");
                SetPrices(1700, 12, DataHandler.Instance.data.carData[carIndex].AccelUpgradeCount);
                break;
            case 2:
                MainMenu.Instance.carUpgradeBtn.onClick.AddListener(UpgradeHandelling);
                Debug.Log("Upgrade handelling");
                SetPrices(1500, 7, DataHandler.Instance.data.carData[carIndex].HandllingUpgradeCount);
                break;
            case 3:
                MainMenu.Instance.carUpgradeBtn.onClick.AddListener(UpgradeNos);
                Debug.Log("Upgrade nos");
                SetPrices(2200, 13, DataHandler.Instance.data.carData[carIndex].nosUpgradeCount);
                break;
        }
    }
    #endregion

    #region CarColorEditor

    public void DisableAllCustomization()
    {
        for (int i = 0; i < customizations.Length; i++)
        {
            if (customizations[i] != null)
            {
                customizations[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Saves the palette index into the selected car's data before repainting, so the choice
    /// persists. ChangeCarTexture relies on this to restore or force the colour.
    /// </summary>
    public void ChangeCarColor(int colorID)
    {
        int index = DataHandler.Instance.selectedCarIndex;
        DataHandler.Instance.data.carData[index].color = colorID;
        SetupCarColor(index);

    }
    private void SetupCarColor(int id)
    {
        // GetComponentInChildren returns the first MeshRenderer found on the car or its children;
        // that one is treated as the body here, in SetupColorPicker and in ChangeCarTexture.
        MeshRenderer body = vehicleShowCase[id].GetComponentInChildren<MeshRenderer>();
        // Using material gives this renderer its own instance, so a colour set here doesn't reach
        // other cars. The saved colour index must be valid in GlobalCarData.colorPallets.
        body.material.SetColor("_Color", GlobalCarData.Instance.colorPallets[DataHandler.Instance.data.carData[id].color].baseColor);
        body.material.SetColor("_FresnelColor", GlobalCarData.Instance.colorPallets[DataHandler.Instance.data.carData[id].color].frenselColor);
        // Glossiness goes back to 0.96 on every repaint; ChangeCarTexture sets it to 0 after this
        // call when a skin is applied.
        body.material.SetFloat("_Glossiness", 0.96f);
        SetupColorPicker(id);
    }
    /// <summary>
    /// The earlier listeners are removed, so the pickers recolour only this car.
    /// </summary>
    private void SetupColorPicker(int index)
    {
        MeshRenderer body = vehicleShowCase[index].GetComponentInChildren<MeshRenderer>();
        primaryPicker.onValueChanged.RemoveAllListeners();
        secondaryPicker.onValueChanged.RemoveAllListeners();
        // Picker colours are applied to the material only and are not written to carData, so the
        // next SetupCarColor restores the saved palette colour.
        primaryPicker.onValueChanged.AddListener(color =>
        {
            body.material.SetColor("_Color", color);
        });
        secondaryPicker.onValueChanged.AddListener(color =>
        {
            body.material.SetColor("_FresnelColor", color);
        });
    }
    #endregion

    #region MiscChanges
    /// <summary>
    /// Index -1 restores the car's own base texture and saved palette colour. An owned skin index
    /// is applied, and an unowned one is offered for 200 through the confirmation panel.
    /// </summary>
    public void ChangeCarTexture(int index)
    {
        MeshRenderer body = vehicleShowCase[DataHandler.Instance.selectedCarIndex].GetComponentInChildren<MeshRenderer>();
        if (index == -1)
        {
            body.material.SetTexture("_MainTex", baseTexture[DataHandler.Instance.selectedCarIndex]);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].texture = index;
            // Reapplying the saved colour also brings glossiness back to 0.96 for the plain
            // texture.
            ChangeCarColor(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].color);
            return;
        }
        bool canChange = (DataHandler.Instance.data.carTexture[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            body.material.SetTexture("_MainTex", GlobalCarData.Instance.carTextures[index]);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].texture = index;
            // Skins force palette entry 1 and save it as the car's colour. This call must come
            // before the glossiness line, because ChangeCarColor would otherwise reset glossiness
            // to 0.96.
            ChangeCarColor(1);
            body.material.SetFloat("_Glossiness", 0f);
        }
        else
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            textureIndex = index;
            int bal = DataHandler.Instance.data.balance;
            // A balance of exactly the price is enough; the same holds for every accessory
            // purchase below.
            if (bal >= 200)
            {
                MainMenu.Instance.confirmationString = "Are You Sure <color=blue> $200 </color>";
                MainMenu.Instance.confirmationPanel.SetActive(true);
                MainMenu.Instance.okBtn.onClick.AddListener(BuyCarTexture);
            }
            else
            {
                MainMenu.Instance.insuffecientPanel.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Runs from the ok button. It subtracts 200 by writing balance directly, marks the skin owned,
    /// and re-enters ChangeCarTexture, which now takes the owned branch.
    /// </summary>
    private void BuyCarTexture()
    {
        DataHandler.Instance.data.balance -= 200;
        DataHandler.Instance.data.carTexture[textureIndex] = 1;
        ChangeCarTexture(textureIndex);
    }
    /// <summary>
    /// An unowned sticker is shown on the projector right away and the shared stickerBuy button
    /// appears; the confirmation panel opens only when that button is pressed. The saved sticker
    /// changes only in the owned and -1 branches.
    /// </summary>
    public void ChangeBonnetSticker(int index)
    {
        // The buy button is hidden up front, so only the unowned branch shows it again.
        MainMenu.Instance.stickerBuy.gameObject.SetActive(false);
        if (index == -1)
        {
            bonnetProjectors[DataHandler.Instance.selectedCarIndex].enabled = false;
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].bonnetSticker = index;
            return;
        }
        bool canChange = (DataHandler.Instance.data.bonnetStickers[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            bonnetProjectors[DataHandler.Instance.selectedCarIndex].enabled = true;
            bonnetProjectors[DataHandler.Instance.selectedCarIndex].material.SetTexture("_ShadowTex", GlobalCarData.Instance.bonnetStickers[index]);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].bonnetSticker = index;
        }
        else
        {
            bonnetStickerIndex = index;
            bonnetProjectors[DataHandler.Instance.selectedCarIndex].enabled = true;
            bonnetProjectors[DataHandler.Instance.selectedCarIndex].material.SetTexture("_ShadowTex", GlobalCarData.Instance.bonnetStickers[index]);
            MainMenu.Instance.stickerBuy.gameObject.SetActive(true);
            MainMenu.Instance.stickerBuy.onClick.RemoveAllListeners();
            MainMenu.Instance.stickerBuy.onClick.AddListener(BuyBonnetSticker);
            // Bonnet stickers cost 500, matching the check in BuyBonnetSticker.
            MainMenu.Instance.stickerBuy.GetComponentInChildren<Text>().text = "Buy 500";
        }
    }
    /// <summary>
    /// Second step of a sticker purchase. The balance is checked when the buy button is clicked,
    /// not when the sticker is previewed, and success opens the confirmation panel.
    /// </summary>
    private void BuyBonnetSticker()
    {
        MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
        int bal = DataHandler.Instance.data.balance;
        if (bal >= 500)
        {
            MainMenu.Instance.confirmationString = "Are You Sure <color=blue> $500 </color>";
            MainMenu.Instance.confirmationPanel.SetActive(true);
            MainMenu.Instance.okBtn.onClick.AddListener(ConfirmBuyBonnetSticker);
        }
        else
        {
            MainMenu.Instance.insuffecientPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Final step. It uses the last sticker previewed, stored in bonnetStickerIndex, and re-enters
    /// ChangeBonnetSticker to apply and save it.
    /// </summary>
    private void ConfirmBuyBonnetSticker()
    {
        DataHandler.Instance.data.balance -= 500;
        DataHandler.Instance.data.bonnetStickers[bonnetStickerIndex] = 1;
        ChangeBonnetSticker(bonnetStickerIndex);
    }
    /// <summary>
    /// Reverts any previewed unowned sticker to the saved ones; each hides the shared buy button.
    /// </summary>
    public void ResetStickers()
    {
        // Both calls hide the shared buy button and reproject or disable the saved stickers,
        // replacing any unowned preview.
        ChangeSideSticker(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].sideSticker);
        ChangeBonnetSticker(DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].bonnetSticker);
    }
    public void ChangeSideSticker(int index)
    {
        // Hides the shared sticker buy button first, as ChangeBonnetSticker does.
        MainMenu.Instance.stickerBuy.gameObject.SetActive(false);
        if (index == -1)
        {
            sideProjectors[DataHandler.Instance.selectedCarIndex].enabled = false;
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].sideSticker = index;
            return;
        }
        bool canChange = (DataHandler.Instance.data.sideStickers[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            sideProjectors[DataHandler.Instance.selectedCarIndex].enabled = true;
            sideProjectors[DataHandler.Instance.selectedCarIndex].material.SetTexture("_ShadowTex", GlobalCarData.Instance.sideStickers[index]);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].sideSticker = index;
        }
        else
        {
            sideProjectors[DataHandler.Instance.selectedCarIndex].enabled = true;
            sideProjectors[DataHandler.Instance.selectedCarIndex].material.SetTexture("_ShadowTex", GlobalCarData.Instance.sideStickers[index]);
            sideStickerIndex = index;
            MainMenu.Instance.stickerBuy.gameObject.SetActive(true);
            MainMenu.Instance.stickerBuy.onClick.RemoveAllListeners();
            MainMenu.Instance.stickerBuy.onClick.AddListener(BuySideSticker);
            // Side stickers cost 100, matching the check in BuySideSticker.
            MainMenu.Instance.stickerBuy.GetComponentInChildren<Text>().text = "Buy 100";
        }
    }
    private void BuySideSticker()
    {
        MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
        int bal = DataHandler.Instance.data.balance;
        if (bal >= 100)
        {
            MainMenu.Instance.confirmationString = "Are You Sure <color=blue> $100 </color>";
            MainMenu.Instance.confirmationPanel.SetActive(true);
            MainMenu.Instance.okBtn.onClick.AddListener(ConfirmBuySideSticker);
        }
        else
        {
            MainMenu.Instance.insuffecientPanel.SetActive(true);
        }
    }
    private void ConfirmBuySideSticker()
    {
        DataHandler.Instance.data.balance -= 100;
        DataHandler.Instance.data.sideStickers[sideStickerIndex] = 1;
        ChangeSideSticker(sideStickerIndex);
    }
    /// <summary>
    /// There is no -1 case, so the index must be valid in rims, rimPrices and wheelsRims. Four
    /// wheel meshes are replaced, so each WheelRims entry needs at least four MeshFilters.
    /// </summary>
    public void ChangeCarRim(int index)
    {
        bool canChange = (DataHandler.Instance.data.rims[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            for (int i = 0; i < 4; i++)
            {
                carWheels[DataHandler.Instance.selectedCarIndex].wheelMeshes[i].mesh = GlobalCarData.Instance.wheelsRims[index];
            }
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].wheelRim = index;
        }
        else
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            rimIndex = index;
            int bal = DataHandler.Instance.data.balance;
            // Rims are priced per index from rimPrices. With a price of 300, a balance of 300
            // passes.
            if (bal >= DataHandler.Instance.data.rimPrices[index])
            {
                MainMenu.Instance.confirmationString = "Are You Sure <color=blue>$" + DataHandler.Instance.data.rimPrices[index] + "</color>";
                MainMenu.Instance.confirmationPanel.SetActive(true);
                MainMenu.Instance.okBtn.onClick.AddListener(BuyRim);
            }
            else
            {
                MainMenu.Instance.insuffecientPanel.SetActive(true);
            }
        }
    }
    private void BuyRim()
    {
        // The price is read again from rimPrices at confirm time, using the index stored in
        // rimIndex.
        DataHandler.Instance.data.balance -= DataHandler.Instance.data.rimPrices[rimIndex];
        DataHandler.Instance.data.rims[rimIndex] = 1;
        ChangeCarRim(rimIndex);
    }
    public void ChangeHorn(int index)
    {
        // All three horn objects are hidden first, so each CarHorns entry needs at least three and
        // at most one is left active. With -1 none stays active, and the saved horn is not
        // changed.
        for (int i = 0; i < 3; i++)
        {
            horns[DataHandler.Instance.selectedCarIndex].horns[i].SetActive(false);
        }

        if (index == -1)
        {
            return;
        }

        bool canChange = (DataHandler.Instance.data.horns[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            horns[DataHandler.Instance.selectedCarIndex].horns[index].SetActive(true);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].horn = index;
        }
        else
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            hornIndex = index;
            int bal = DataHandler.Instance.data.balance;
            // Horns cost 1000.
            if (bal >= 1000)
            {
                MainMenu.Instance.confirmationString = "Are You Sure <color=blue>$1000</color>";
                MainMenu.Instance.confirmationPanel.SetActive(true);
                MainMenu.Instance.okBtn.onClick.AddListener(BuyHorn);
            }
            else
            {
                MainMenu.Instance.insuffecientPanel.SetActive(true);
            }
        }
    }
    private void BuyHorn()
    {
        DataHandler.Instance.data.balance -= 1000;
        DataHandler.Instance.data.horns[hornIndex] = 1;
        ChangeHorn(hornIndex);
    }
    public void ChangeSpoiler(int index)
    {
        for (int i = 0; i < 3; i++)
        {
            spoilers[DataHandler.Instance.selectedCarIndex].spoilers[i].SetActive(false);
        }

        // A car whose data has hasSpoiler set returns here with all three spoilers hidden,
        // whatever index is asked. As with horns, -1 doesn't update the saved spoiler.
        if (index == -1 || DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].hasSpoiler)
        {
            return;
        }

        bool canChange = (DataHandler.Instance.data.spoilers[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            spoilers[DataHandler.Instance.selectedCarIndex].spoilers[index].SetActive(true);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].spoiler = index;
        }
        else
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            spoilerIndex = index;
            int bal = DataHandler.Instance.data.balance;
            // Spoilers are priced per index from spoilerPrices, which is read again in BuySpoiler.
            if (bal >= DataHandler.Instance.data.spoilerPrices[index])
            {
                MainMenu.Instance.confirmationString = "Are You Sure <color=blue>$" + DataHandler.Instance.data.spoilerPrices[index] + "</color>";
                MainMenu.Instance.confirmationPanel.SetActive(true);
                MainMenu.Instance.okBtn.onClick.AddListener(BuySpoiler);
            }
            else
            {
                MainMenu.Instance.insuffecientPanel.SetActive(true);
            }
        }
    }
    private void BuySpoiler()
    {
        DataHandler.Instance.data.balance -= DataHandler.Instance.data.spoilerPrices[spoilerIndex];
        DataHandler.Instance.data.spoilers[spoilerIndex] = 1;
        ChangeSpoiler(spoilerIndex);
    }
    public void ChangeTopLights(int index)
    {
        // The same hide-all-then-show-one order as horns applies. Top lights cost 500, and -1
        // leaves the saved light unchanged.
        for (int i = 0; i < 3; i++)
        {
            lights[DataHandler.Instance.selectedCarIndex].lights[i].SetActive(false);
        }
        if (index == -1)
        {
            return;
        }

        bool canChange = (DataHandler.Instance.data.topLights[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            lights[DataHandler.Instance.selectedCarIndex].lights[index].SetActive(true);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].topLight = index;
        }
        else
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            toplightIndex = index;
            int bal = DataHandler.Instance.data.balance;
            if (bal >= 500)
            {
                MainMenu.Instance.confirmationString = "Are You Sure <color=blue>$500</color>";
                MainMenu.Instance.confirmationPanel.SetActive(true);
                MainMenu.Instance.okBtn.onClick.AddListener(BuyTopLight);
            }
            else
            {
                MainMenu.Instance.insuffecientPanel.SetActive(true);
            }
        }
    }
    private void BuyTopLight()
    {
        DataHandler.Instance.data.balance -= 500;
        DataHandler.Instance.data.topLights[toplightIndex] = 1;
        ChangeTopLights(toplightIndex);
    }
    public void ChangeProtectionPlates(int index)
    {
        // Protection plates follow the same pattern as top lights, with all three hidden first and
        // a fixed price of 500.
        for (int i = 0; i < 3; i++)
        {
            plates[DataHandler.Instance.selectedCarIndex].plates[i].SetActive(false);
        }
        if (index == -1)
        {
            return;
        }
        bool canChange = (DataHandler.Instance.data.protectionPlates[index] == 1);
        if (canChange)
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            plates[DataHandler.Instance.selectedCarIndex].plates[index].SetActive(true);
            DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex].protectionPlate = index;
        }
        else
        {
            MainMenu.Instance.okBtn.onClick.RemoveAllListeners();
            plateIndex = index;
            int bal = DataHandler.Instance.data.balance;
            if (bal >= 500)
            {
                MainMenu.Instance.confirmationString = "Are You Sure <color=blue>$500</color>";
                MainMenu.Instance.confirmationPanel.SetActive(true);
                MainMenu.Instance.okBtn.onClick.AddListener(BuyProtectionPlates);
            }
            else
            {
                MainMenu.Instance.insuffecientPanel.SetActive(true);
            }
        }
    }
    private void BuyProtectionPlates()
    {
        DataHandler.Instance.data.balance -= 500;
        DataHandler.Instance.data.protectionPlates[plateIndex] = 1;
        ChangeProtectionPlates(plateIndex);
    }
    /// <summary>
    /// Shows the cost of the step at upgradeCount, using the formula the Upgrade methods charge:
    /// tuneMultiplier × log base tuneValue of (upgradeCount + 1), rounded. For example, 1500, 7 and
    /// count 2 give 1500 × log7(3) ≈ 847. At count 4 or more the price is replaced by MAX.
    /// </summary>
    private void SetPrices(float tuneMultiplier, float tuneValue, int upgradeCount)
    {
        carIndex = DataHandler.Instance.selectedCarIndex;
        upgradeTxt.text = "<color=yellow>$" + Mathf.RoundToInt(tuneMultiplier * Mathf.Log(upgradeCount + 1, tuneValue)) + "</color>";
        if (upgradeCount >= 4)// Max has been reached
        {
            upgradeTxt.text = "MAX";
        }
    }
    #endregion
}

[System.Serializable]
public class ColorPallets
{
    /// <summary>
    /// Holds one colour pair; the colorPallets field of VehicleSelection is an array of these.
    /// </summary>
    public Color baseColor;
    public Color frenselColor;
}

[System.Serializable]
public class WheelRims
{
    /// <summary>
    /// ChangeCarRim overwrites the mesh of the first four filters, one per wheel.
    /// </summary>
    public MeshFilter[] wheelMeshes;
}

[System.Serializable]
public class CarHorns
{
    /// <summary>
    /// ChangeHorn hides the first three objects and then shows the one at the chosen index.
    /// </summary>
    public GameObject[] horns;
}

[System.Serializable]
public class CarSpoilers
{
    /// <summary>
    /// ChangeSpoiler hides the first three entries and shows the chosen one unless the car has
    /// hasSpoiler set.
    /// </summary>
    public GameObject[] spoilers;
}


[System.Serializable]
public class ProtectionPlates
{
    /// <summary>
    /// ChangeProtectionPlates hides the first three plates and then shows the chosen one.
    /// </summary>
    public GameObject[] plates;
}

[System.Serializable]
public class TopLights
{
    /// <summary>
    /// ChangeTopLights hides the first three lights and then shows the chosen one.
    /// </summary>
    public GameObject[] lights;
}
