/*
 * Drives an in-world HUD for one target vehicle. Start reads the vehicle's VehicleParent, swaps in
 * the co-boost meter meshes for boost types 1 and 3, and picks distance and speed units, while
 * Main caches the TextMesh of each text element. Each Update eases the boost, temporary boost,
 * back and RPM meter materials toward values read from the vehicle, pins the elements to fixed
 * viewport points of cam, and rewrites the speed, gear, chain, stunt and score texts. Shadow text
 * objects are optional; they copy their main text and are offset by a screen-size-scaled amount to
 * form an outline. OnGUI adds a slider that sets the camera's orthographic size.
 */
using UnityEngine;

// Sets the HUD to track the target car.

[System.Serializable]
public class HUDScript : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// VehicleParent read from target in Start; the values shown in Update come from it.
    /// </summary>
    VehicleParent targetScript;
    public Camera cam;
    public Transform meters;
    public Transform boostMeter;
    public Transform tempBoostMeter;
    public Transform rpmMeter;
    public Transform meterShade;
    public Transform meterBack;
    public Transform speedometer;
    public Transform speedometerShadow;
    public Transform stuntScore;
    public Transform stuntScoreShadow0;
    public Transform stuntScoreShadow1;
    public Transform stuntScoreShadow2;
    public Transform stuntScoreShadow3;
    public Transform stuntScoreSmall;
    public Transform stuntScoreShadowSmall0;
    public Transform stuntScoreShadowSmall1;
    public Transform stuntScoreShadowSmall2;
    public Transform stuntScoreShadowSmall3;
    public Transform totalScore;
    public Transform totalScoreShadow0;
    public Transform totalScoreShadow1;
    public Transform totalScoreShadow2;
    public Transform totalScoreShadow3;
    public Transform tempScore;
    public Transform tempScoreShadow0;
    public Transform tempScoreShadow1;
    public Transform tempScoreShadow2;
    public Transform tempScoreShadow3;
    public Transform gear;
    public Transform gearShadow;
    public Transform chainNumber;
    public Transform chainNumberShadow;
    /// <summary>
    /// Replacement meshes for meters and meterBack, used only when the vehicle's boost type is 1 or
    /// 3.
    /// </summary>
    public Mesh comboostMeter;
    public Mesh comboostMeterBack;
    public GameObject comboostMeterShade;
    public GameObject comboostText;
    TextMesh speedometerText;
    TextMesh speedometerShadowText;
    TextMesh gearText;
    TextMesh gearShadowText;
    TextMesh chainNumberText;
    TextMesh chainNumberShadowText;
    TextMesh stuntScoreText;
    TextMesh stuntScoreShadow0Text;
    TextMesh stuntScoreShadow1Text;
    TextMesh stuntScoreShadow2Text;
    TextMesh stuntScoreShadow3Text;
    TextMesh stuntScoreSmallText;
    TextMesh stuntScoreSmallShadow0Text;
    TextMesh stuntScoreSmallShadow1Text;
    TextMesh stuntScoreSmallShadow2Text;
    TextMesh stuntScoreSmallShadow3Text;
    TextMesh tempScoreText;
    TextMesh tempScoreShadow0Text;
    TextMesh tempScoreShadow1Text;
    TextMesh tempScoreShadow2Text;
    TextMesh tempScoreShadow3Text;
    TextMesh totalScoreText;
    TextMesh totalScoreShadow0Text;
    TextMesh totalScoreShadow1Text;
    TextMesh totalScoreShadow2Text;
    TextMesh totalScoreShadow3Text;
    public Light guiLight;
    /// <summary>
    /// Sine of 15 times game time, refreshed each Update; its absolute value pulses the boosting
    /// and full temporary-boost colors, and its raw value tints the RPM meter.
    /// </summary>
    float timeSin;
    Color initialBoostColor;
    Material boostMat;
    Material tempBoostMat;
    /// <summary>
    /// Indexed by VehicleParent.boostType in Start, so it needs more entries than the largest boost
    /// type in use.
    /// </summary>
    public Color[] boostColors;
    /// <summary>
    /// Stunt label prefix: "Drift: ", "Jump: ", or empty for one frame after switching between the
    /// two.
    /// </summary>
    string stuntIndicate;
    string stuntTextPrev;
    bool stunting;
    /// <summary>
    /// Value of stunting from the previous Update, so the first stunting frame can save the old
    /// stunt text into stuntTextPrev.
    /// </summary>
    bool wasStunting;
    /// <summary>
    /// Refilled to 100 on each stunting frame and counted down afterwards; at 0 the stunt text
    /// slides away.
    /// </summary>
    float stuntTimer;
    /// <summary>
    /// Viewport offset subtracted from the stunt text's height; 0 keeps it at 0.04 of the screen,
    /// and 0.5 puts it at -0.46, below the screen.
    /// </summary>
    float stuntPos;
    float distUnit;
    string distUnitName;
    float speedUnit;
    /// <summary>
    /// Either 0 or -1; at -1 the idle boost meter color is 0.05 darker per channel.
    /// </summary>
    float boostTypeConstant;
    public void Start()
    {
        if (target)
        {
            targetScript = (VehicleParent)target.GetComponent(typeof(VehicleParent));
            if (targetScript.boostType == 1 || targetScript.boostType == 3) // Set the meters to the co-boost type if the player's boost type is 1 or 3
            {
                ((MeshFilter)meters.GetComponent(typeof(MeshFilter))).mesh = comboostMeter;
                ((MeshFilter)meterBack.GetComponent(typeof(MeshFilter))).mesh = comboostMeterBack;
                comboostMeterShade.SetActive(true);
                comboostText.SetActive(true);
            }
        }
        // The meter gets its own material copy, so the color and cutoff changes made each Update
        // stay on this renderer.
        boostMat = new Material(boostMeter.renderer.material);
        boostMeter.renderer.material = boostMat;
        if (targetScript)
            boostMat.SetColor("_Color", boostColors[targetScript.boostType]);
        // Baseline that the later boost meter colors are offset from: the boost type's color, or
        // the material's own color when there is no vehicle.
        initialBoostColor = boostMat.GetColor("_Color");

        if (targetScript && (targetScript.boostType == 1 || targetScript.boostType == 3)) // Set up the temporary boost meter like before for the co-boost type
        {
            // Copied from the boost meter's material after its color is set, so the temporary
            // meter starts in the same color.
            tempBoostMat = new Material(boostMeter.renderer.material);
            tempBoostMeter.renderer.material = tempBoostMat;
        }
        else
            tempBoostMeter.gameObject.SetActive(false); // Disable it otherwise

        // Imperial settings convert meters to yards with 1.094 and use 2.237, the
        // meters-per-second to miles-per-hour factor, for speed; metric keeps meters and uses
        // 3.599, close to the kilometers-per-hour factor.
        distUnit = !ControlScript.metricUnits ? 1.094f : 1;
        distUnitName = !ControlScript.metricUnits ? " yds" : " m";
        speedUnit = !ControlScript.metricUnits ? 2.237f : 3.599f;
    }
    void Update()
    {
        // Without a vehicle from Start, nothing below runs and the HUD keeps its last state.
        if (!targetScript)
            return;

        // HUD scale
        float scaleX = Mathf.Clamp(1920f / Screen.width, 1, 2);
        // Screens narrower or shorter than 1920x1080 scale up, capped at 2; at 1280 wide scaleX is
        // 1.5, and at 3840 wide it clamps to 1.
        float scaleY = Mathf.Clamp(1080f / Screen.height, 1, 2);

        // Timer that keeps the stunt indicator up for a short amount of time.
        stuntTimer = Mathf.Max(0, stuntTimer - 0.02f * ControlScript.delta);

        // Saved before the checks below change stunting, for the first-frame test at the stunt
        // text.
        wasStunting = stunting;

        if (targetScript.drifting && Mathf.Round(targetScript.driftDist) > 0)  // If the player is drifting...
        {
            // Coming straight from a jump, this frame only clears the indicator; the next drifting
            // frame finds it empty and takes the else branch to set "Drift: ".
            if (stuntIndicate == "Jump: ") // Stop the jumping stunt and switch to drifting like this because the script should never do both simultaneously... maybe.
            {
                stuntIndicate = "";
                stunting = false;
            }
            else // Start drifting
            {
                stuntIndicate = "Drift: ";
                stunting = true;
            }
            // Stunting is forced on here whichever branch ran, and the timer is refilled on every
            // drifting frame.
            stunting = true;
            stuntTimer = 100;
        }
        else if (!targetScript.oneGrounded && !targetScript.crashing) // Else, if the player is in the air...
        {
            // The same one-frame clear happens when going from a drift into the air, except that
            // stunting stays false for that frame.
            if (stuntIndicate == "Drift: ") // Switch to jumping if drifting
            {
                stuntIndicate = "";
                stunting = false;
            }
            else // Start jumping
            {
                stuntIndicate = "Jump: ";
                stunting = true;
            }
            // Any airborne, non-crashing frame refills the timer; a crash falls to the final else
            // and lets the timer run down.
            stuntTimer = 100;
        }
        else
            stunting = false;

        timeSin = Mathf.Sin(Time.time * 15); // Time cache thingys
        // Only boost types 1, 2 and 4 dim: with boost below 1 and not boosting the constant is -1,
        // while a full meter, boosting, or any other type gives 0.
        boostTypeConstant = targetScript.boostType == 1 || targetScript.boostType == 2 || targetScript.boostType == 4 ? targetScript.boost == 1 || targetScript.boosting ? 0 : -1 : 0;

        // Boost meter values
        // Color for the main boost meter
        boostMeter.renderer.material.SetFloat("_Cutoff", Mathf.Lerp(boostMeter.renderer.material.GetFloat("_Cutoff"), 1 - targetScript.boost, 0.1f));
        // The cutoff above eases a tenth of the way toward 1 - boost, so a boost of 0.75 targets
        // 0.25. The color eases 0.02 x delta of the way toward the base color plus 0.05 x
        // boostTypeConstant per channel while idle, or toward the base color plus 0.05 to 0.10,
        // pulsing with timeSin, while boosting.
        boostMeter.renderer.material.SetColor("_Color", Color.Lerp(boostMeter.renderer.material.GetColor("_Color"), !(targetScript.boosting) ? new Color(initialBoostColor.r + 0.05f * boostTypeConstant, initialBoostColor.g + 0.05f * boostTypeConstant, initialBoostColor.b + 0.05f * boostTypeConstant, 1) : new Color(initialBoostColor.r + 0.05f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.g + 0.05f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.b + 0.05f + 0.05f * Mathf.Abs(timeSin), 1), 0.02f * ControlScript.delta));

        if (targetScript.boostType == 1 || targetScript.boostType == 3) // Do the same thing for the temporary meter for the co-boost type
        {
            tempBoostMeter.renderer.material.SetFloat("_Cutoff", Mathf.Lerp(tempBoostMeter.renderer.material.GetFloat("_Cutoff"), 1 - targetScript.tempBoost, 0.1f));
            // The temporary meter sits 0.2 below the base color per channel, and when tempBoost is
            // exactly 1 it pulses between 0.15 and 0.10 below.
            tempBoostMeter.renderer.material.SetColor("_Color", Color.Lerp(tempBoostMeter.renderer.material.GetColor("_Color"), targetScript.tempBoost != 1 ? new Color(initialBoostColor.r - 0.2f, initialBoostColor.g - 0.2f, initialBoostColor.b - 0.2f, 1) : new Color(initialBoostColor.r - 0.15f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.g - 0.15f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.b - 0.15f + 0.05f * Mathf.Abs(timeSin), 1), 0.02f * ControlScript.delta));
        }

        // Change the boost meter back color
        meterBack.renderer.material.SetColor("_Color", Color.Lerp(meterBack.renderer.material.GetColor("_Color"), !targetScript.boosting ? new Color(0.4f, 0.42f, 0.5f, 0.7f) : new Color(0.5f, 0.52f, 0.6f, 0.7f), 0.02f * ControlScript.delta));

        // RPM meter
        float pitchRatio ;
        // A zero time scale would make the denominator below zero, so the RPM meter is left as it
        // was while paused.
        if (targetScript.hasEngine && Time.timeScale > 0)
        {
            // Maps engine pitch into 0..1 between the time-scaled min and max pitch; with min 0.5,
            // max 2.5, timeScale 1 and pitch 1.5, the ratio is 0.5.
            pitchRatio = (targetScript.engine.pitch - targetScript.minPitch * Time.timeScale) / (targetScript.maxPitch * Time.timeScale - targetScript.minPitch * Time.timeScale);
            rpmMeter.renderer.material.SetFloat("_Cutoff", 1 - pitchRatio);
            // Red rises with the ratio while green falls to a floor of 0.3; at ratio 0.5 the color
            // is (0.6, 0.8, 0.1 + 0.05 x timeSin).
            rpmMeter.renderer.material.SetColor("_Color", new Color(pitchRatio * 1.2f, Mathf.Max(1.2f - pitchRatio, 0.2f) + 0.1f, 0.1f + timeSin * 0.1f * pitchRatio, 1));
        }

        // Position the HUD elements
        meters.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.04f, 2));
        // The meter parts share the viewport point (0.02, 0.04); the z values, which are distances
        // in front of cam, stack them with meterBack furthest and the boost and temporary meters
        // just behind meters.
        boostMeter.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.04f, 2.001f));
        tempBoostMeter.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.04f, 2.002f));
        stuntScore.position = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.04f - stuntPos, 1));
        totalScore.position = cam.ViewportToWorldPoint(new Vector3(0.97f, 0.95f, 1));
        meterShade.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.04f, 2));
        meterBack.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.04f, 3));
        rpmMeter.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.04f, 2.001f));

        // In the air this uses the full velocity magnitude; on the ground it uses whichever of
        // forward or sideways speed is larger in size.
        float speedo = !targetScript.oneGrounded ? targetScript.velMag : Mathf.Max(Mathf.Abs(targetScript.forwardSpeed), Mathf.Abs(targetScript.sideSpeed)); // The floaty speed that determines how fast the numbers count up

        // Capped at 9999 for display; a speed of 20 times 2.237 rounds to 45.
        speedometerText.text = (Mathf.Min(9999, Mathf.Round(speedo * speedUnit))).ToString();
        if (speedometerShadow)
            speedometerShadowText.text = speedometerText.text;

        // Negative gears show R, gear 0 shows N, and other gears show their number.
        gearText.text = targetScript.gear <= 0 ? targetScript.gear != 0 ? "R" : "N" : targetScript.gear.ToString();
        if (gearShadow)
            gearShadowText.text = gearText.text;

        chainNumberText.text = "x" + targetScript.boostChain;
        if (chainNumberShadow)
            chainNumberShadowText.text = chainNumberText.text;

        if (stunting) // Set the text to the indicator if the player is doing a stunt
        {
            // On the first stunting frame, the previous stunt's text is kept for the small text
            // line before being overwritten.
            if (!wasStunting)
                stuntTextPrev = stuntScoreText.text;
            // Jumps, and the empty prefix, show the larger of airDistance and airHeight, while
            // drifts show driftDist; both are converted with distUnit and formatted with group
            // separators.
            stuntScoreText.text = stuntIndicate + (stuntIndicate != "Drift: " ? Mathf.Round(Mathf.Max(targetScript.airDistance, targetScript.airHeight) * distUnit).ToString("n0") + distUnitName : Mathf.Round(targetScript.driftDist * distUnit).ToString("n0") + distUnitName);
        }
        else if (targetScript.crashing && stuntIndicate == "Jump: ")
            stuntScoreText.text = "Crashed";

        if (stuntScoreShadow0 && stuntScoreShadow1 && stuntScoreShadow2 && stuntScoreShadow3)
        {
            stuntScoreShadow0Text.text = stuntScoreText.text;
            stuntScoreShadow1Text.text = stuntScoreText.text;
            stuntScoreShadow2Text.text = stuntScoreText.text;
            stuntScoreShadow3Text.text = stuntScoreText.text;
        }

        // Once the timer runs out, stuntPos eases toward 0.5, sliding the text below the screen,
        // and both texts are cleared once it passes 0.25; while the timer runs, it eases back
        // toward 0.
        if (stuntTimer == 0)
        {
            stuntPos = Mathf.Lerp(stuntPos, 0.5f, 0.002f * ControlScript.delta);
            if (stuntPos > 0.25f)
            {
                stuntScoreText.text = "";
                stuntTextPrev = "";
            }
        }
        else
        {
            stuntPos = Mathf.Lerp(stuntPos, 0, 0.01f * ControlScript.delta);

            // The small line shows the saved previous stunt only while the timer runs.
            stuntScoreSmallText.text = stuntTextPrev;

            if (stuntScoreShadowSmall0 && stuntScoreShadowSmall1 && stuntScoreShadowSmall2 && stuntScoreShadowSmall3)
            {
                stuntScoreSmallShadow0Text.text = stuntTextPrev;
                stuntScoreSmallShadow1Text.text = stuntTextPrev;
                stuntScoreSmallShadow2Text.text = stuntTextPrev;
                stuntScoreSmallShadow3Text.text = stuntTextPrev;
            }
        }

        if (stuntScoreShadow0 && stuntScoreShadow1 && stuntScoreShadow2 && stuntScoreShadow3)
        {
            Vector3 pos0Shadow = stuntScoreShadow0.localPosition;
            // The four shadows sit right of, below, left of and above the text by 0.012 x scaleX,
            // making an outline that widens on smaller screens; the same pattern repeats for the
            // small stunt, total and temp score texts.
            pos0Shadow.x = 0.012f * scaleX;
            stuntScoreShadow0.localPosition = pos0Shadow;

            Vector3 pos1Shadow = stuntScoreShadow1.localPosition;
            pos1Shadow.y = -0.012f * scaleX;
            stuntScoreShadow1.localPosition = pos1Shadow;

            Vector3 pos2Shadow = stuntScoreShadow2.localPosition;
            pos2Shadow.x = -0.012f * scaleX;
            stuntScoreShadow2.localPosition = pos2Shadow;

            Vector3 pos3Shadow = stuntScoreShadow3.localPosition;
            pos3Shadow.y = 0.012f * scaleX;
            stuntScoreShadow3.localPosition = pos3Shadow;
        }
        if (stuntScoreShadowSmall0 && stuntScoreShadowSmall1 && stuntScoreShadowSmall2 && stuntScoreShadowSmall3)
        {
            Vector3 pos0SmallShadow = stuntScoreShadowSmall0.localPosition;
            pos0SmallShadow.x = 0.012f * scaleX;
            stuntScoreShadowSmall0.localPosition = pos0SmallShadow;

            Vector3 pos1SmallShadow = stuntScoreShadowSmall1.localPosition;
            pos1SmallShadow.y = -0.012f * scaleX;
            stuntScoreShadowSmall1.localPosition = pos1SmallShadow;

            Vector3 pos2SmallShadow = stuntScoreShadowSmall2.localPosition;
            pos2SmallShadow.x = -0.012f * scaleX;
            stuntScoreShadowSmall2.localPosition = pos2SmallShadow;

            Vector3 pos3SmallShadow = stuntScoreShadowSmall3.localPosition;
            pos3SmallShadow.y = 0.012f * scaleX;
            stuntScoreShadowSmall3.localPosition = pos3SmallShadow;
        }

        // Score values
        totalScoreText.text = "Score: " + targetScript.score.ToString("n0");
        // With boost type 1 or 3 and a chain above 0, the multiplier is appended, as in "Stunt:
        // 1,500 x 3"; the separator follows the current culture.
        tempScoreText.text = "Stunt: " + targetScript.tempScore.ToString("n0") + ((targetScript.boostType == 1 || targetScript.boostType == 3) && targetScript.boostChain > 0 ? " x " + targetScript.boostChain.ToString("n0") : ""); // Also display chain multiplier if the boost type is co-boost

        if (totalScoreShadow0 && totalScoreShadow1 && totalScoreShadow2 && totalScoreShadow3)
        {
            totalScoreShadow0Text.text = totalScoreText.text;
            totalScoreShadow1Text.text = totalScoreText.text;
            totalScoreShadow2Text.text = totalScoreText.text;
            totalScoreShadow3Text.text = totalScoreText.text;

            Vector3 pos0Shadow = totalScoreShadow0.localPosition;
            pos0Shadow.x = 0.012f * scaleX;
            totalScoreShadow0.localPosition = pos0Shadow;

            Vector3 pos1Shadow = totalScoreShadow1.localPosition;
            pos1Shadow.y = -0.012f * scaleX;
            totalScoreShadow1.localPosition = pos1Shadow;

            Vector3 pos2Shadow = totalScoreShadow2.localPosition;
            pos2Shadow.x = -0.012f * scaleX;
            totalScoreShadow2.localPosition = pos2Shadow;

            Vector3 pos3Shadow = totalScoreShadow3.localPosition;
            pos3Shadow.y = 0.012f * scaleX;
            totalScoreShadow3.localPosition = pos3Shadow;
        }

        if (tempScoreShadow0 && tempScoreShadow1 && tempScoreShadow2 && tempScoreShadow3)
        {
            tempScoreShadow0Text.text = tempScoreText.text;
            tempScoreShadow1Text.text = tempScoreText.text;
            tempScoreShadow2Text.text = tempScoreText.text;
            tempScoreShadow3Text.text = tempScoreText.text;

            Vector3 pos0Shadow = tempScoreShadow0.localPosition;
            pos0Shadow.x = 0.012f * scaleX;
            tempScoreShadow0.localPosition = pos0Shadow;

            Vector3 pos1Shadow = tempScoreShadow1.localPosition;
            pos1Shadow.y = -0.012f * scaleX;
            tempScoreShadow1.localPosition = pos1Shadow;

            Vector3 pos2Shadow = tempScoreShadow2.localPosition;
            pos2Shadow.x = -0.012f * scaleX;
            tempScoreShadow2.localPosition = pos2Shadow;

            Vector3 pos3Shadow = tempScoreShadow3.localPosition;
            pos3Shadow.y = 0.012f * scaleX;
            tempScoreShadow3.localPosition = pos3Shadow;
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.15f)).x, ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.15f)).y, 100, 100), "HUD Size");
        // The slider writes cam.orthographicSize directly, between 2 and 7, on every GUI pass.
        cam.orthographicSize = GUI.HorizontalSlider(new Rect(ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.2f)).x, ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.2f)).y, ScreenHelper.NormalViewPos(new Vector2(0.1f, 0.01f)).x, 20), cam.orthographicSize, 2, 7);
    }

    /// <summary>
    /// Caches the TextMesh components that Update writes to, skipping shadow objects that are not
    /// assigned; it must have run before the first Update that reaches the texts.
    /// </summary>
    void Main()
    {
        // Cache the text meshes of the HUD elements
        speedometerText = (TextMesh)speedometer.GetComponent(typeof(TextMesh));
        if (speedometerShadow)
            speedometerShadowText = (TextMesh)speedometerShadow.GetComponent(typeof(TextMesh));
        gearText = (TextMesh)gear.GetComponent(typeof(TextMesh));
        if (gearShadow)
            gearShadowText = (TextMesh)gearShadow.GetComponent(typeof(TextMesh));
        chainNumberText = (TextMesh)chainNumber.GetComponent(typeof(TextMesh));
        if (chainNumberShadow)
            chainNumberShadowText = (TextMesh)chainNumberShadow.GetComponent(typeof(TextMesh));

        stuntScoreText = (TextMesh)stuntScore.GetComponent(typeof(TextMesh));
        if (stuntScoreShadow0)
            stuntScoreShadow0Text = (TextMesh)stuntScoreShadow0.GetComponent(typeof(TextMesh));
        if (stuntScoreShadow1)
            stuntScoreShadow1Text = (TextMesh)stuntScoreShadow1.GetComponent(typeof(TextMesh));
        if (stuntScoreShadow2)
            stuntScoreShadow2Text = (TextMesh)stuntScoreShadow2.GetComponent(typeof(TextMesh));
        if (stuntScoreShadow3)
            stuntScoreShadow3Text = (TextMesh)stuntScoreShadow3.GetComponent(typeof(TextMesh));

        stuntScoreSmallText = (TextMesh)stuntScoreSmall.GetComponent(typeof(TextMesh));
        if (stuntScoreShadowSmall0)
            stuntScoreSmallShadow0Text = (TextMesh)stuntScoreShadowSmall0.GetComponent(typeof(TextMesh));
        if (stuntScoreShadowSmall1)
            stuntScoreSmallShadow1Text = (TextMesh)stuntScoreShadowSmall1.GetComponent(typeof(TextMesh));
        if (stuntScoreShadowSmall2)
            stuntScoreSmallShadow2Text = (TextMesh)stuntScoreShadowSmall2.GetComponent(typeof(TextMesh));
        if (stuntScoreShadowSmall3)
            stuntScoreSmallShadow3Text = (TextMesh)stuntScoreShadowSmall3.GetComponent(typeof(TextMesh));

        tempScoreText = (TextMesh)tempScore.GetComponent(typeof(TextMesh));
        if (tempScoreShadow0)
            tempScoreShadow0Text = (TextMesh)tempScoreShadow0.GetComponent(typeof(TextMesh));
        if (tempScoreShadow1)
            tempScoreShadow1Text = (TextMesh)tempScoreShadow1.GetComponent(typeof(TextMesh));
        if (tempScoreShadow2)
            tempScoreShadow2Text = (TextMesh)tempScoreShadow2.GetComponent(typeof(TextMesh));
        if (tempScoreShadow3)
            tempScoreShadow3Text = (TextMesh)tempScoreShadow3.GetComponent(typeof(TextMesh));

        totalScoreText = (TextMesh)totalScore.GetComponent(typeof(TextMesh));
        if (totalScoreShadow0)
            totalScoreShadow0Text = (TextMesh)totalScoreShadow0.GetComponent(typeof(TextMesh));
        if (totalScoreShadow1)
            totalScoreShadow1Text = (TextMesh)totalScoreShadow1.GetComponent(typeof(TextMesh));
        if (totalScoreShadow2)
            totalScoreShadow2Text = (TextMesh)totalScoreShadow2.GetComponent(typeof(TextMesh));
        if (totalScoreShadow3)
            totalScoreShadow3Text = (TextMesh)totalScoreShadow3.GetComponent(typeof(TextMesh));
    }
}
