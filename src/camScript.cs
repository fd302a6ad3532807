/*
 * Drives the scene camera through three states that LateUpdate picks by camState: 0 is the intro,
 * 1 is in-fight following, and 2 is the game-over orbit. The intro orbits the player and then,
 * after 3 seconds, the opponent, popping in a level label for each. Public trigger methods only
 * set flags, offsets or target field-of-view values, and the per-frame update methods read them.
 * Start must find every tagged object before it calls reset, because reset reads the player's
 * position to build the orbit offset. While the logic object reports pause, no camera motion runs.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
public class camScript : MonoBehaviour
{
    public Light levelnumLight;
    public GameObject levelnumPS;
    
    /// <summary>
    /// levelObj is the level label. It is scaled from 0 to 1 to pop it in, and it is hidden once
    /// the fight starts.
    /// </summary>
    public GameObject levelObj;
    public Text levelNumText;
    public Text levelNameText;

    private GameObject playerObj;
    private GameObject opponentObj;
    /// <summary>
    /// The main camera's pose is captured in Start so that reset can restore it.
    /// </summary>
    private Vector3 camPos;
    private Vector3 camEulerAngles;
    private float damping = 1.0f;
    /// <summary>
    /// This is the vector from this object to the player, captured in reset. It is rotated by
    /// currentAngle and subtracted from an anchor point to place the camera on an orbit.
    /// </summary>
    private Vector3 offset;
    /// <summary>
    /// 0 is the intro, 1 is in-fight and 2 is game-over; LateUpdate uses this value to pick the
    /// update method.
    /// </summary>
    private int camState = 0;
    private GameObject camPoint;
    private float desiredAngle;
    private float newangle;
    /// <summary>
    /// This is the orbit yaw in degrees. It is eased toward each state's target with LerpAngle,
    /// which takes the short way around 360.
    /// </summary>
    float currentAngle;
    private GameObject soundObj;
    private GameObject logicObj;
    private bool playerWon;
    private bool gameoverstatus = false;
    /// <summary>
    /// This is the resting field of view for state 1. triggerSloMo and triggerZoomIn change it, and
    /// resetZoomIn puts it back to 38.
    /// </summary>
    private float fov_ingame = 38.0f;
    // Start is called before the first frame update
    void Start()
    {
        // These must be read before reset, which writes them back onto the camera.
        camPos = Camera.main.transform.position;
        camEulerAngles =  Camera.main.transform.eulerAngles;
        playerObj = GameObject.FindGameObjectWithTag("Player");
        opponentObj = GameObject.FindGameObjectWithTag("opponent");
        camPoint = GameObject.FindGameObjectWithTag("campoint");
        soundObj =  GameObject.FindGameObjectWithTag("soundobj");
        logicObj = GameObject.FindGameObjectWithTag("logic");
            levelObj.SetActive(true);
            levelnumPS.SetActive(false);
            levelnumLight.gameObject.SetActive(false);
            // reset moves the camera to the captured pose and sets state 0, a yaw of -150 and an
            // FOV of 60.
            reset();
            // The label starts at zero scale so that the delayed tween grows it from nothing.
            levelObj.transform.localScale = new Vector3(0,0,0);
            levelnumPS.SetActive(false);
            // Only three aspect-ratio bands move the particle object. For example, 1.5 gives x = 6
            // and 1.3 gives x = 5, while a ratio outside every band keeps its scene position.
            float screenRatio = ObscuredPrefs.GetFloat("SCREENRATIO");
            if (screenRatio >= 1.48f && screenRatio<= 1.52f)
            {
                levelnumPS.transform.position = new Vector3(6,1.2f,1.23f);
            }
            if (screenRatio >= 1.58f && screenRatio <= 1.61f)
            {
                levelnumPS.transform.position = new Vector3(6,1.2f,1.23f);
            }
            if (screenRatio >= 1.23f&& screenRatio <= 1.4f)
            {
                levelnumPS.transform.position = new Vector3(5,1.2f,1.23f);
            }
            levelnumLight.transform.position = new Vector3(-2.18f,1.06f, 1.04f); 
            levelnumLight.gameObject.SetActive(false);
            // The swoosh and the 0.5 s scale start at 0.1 s and end at 0.6 s, so the particle
            // object and light at 0.8 s appear after the pop-in has finished.
            LeanTween.delayedCall(0.1f, () =>
            { 
                soundObj.GetComponent<soundScript>().playSwooshSound();
                LeanTween.scale(levelObj,new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeInOutBounce);
            });
            LeanTween.delayedCall(0.8f, () =>
            { 
                levelnumPS.SetActive(true);
                levelnumLight.gameObject.SetActive(true);
            });
            // set to player level
            levelNameText.text = "PLAYER LEVEL";
            // A stored setting of 1 switches the main camera to vertex-lit rendering.
            if (ObscuredPrefs.GetInt("SETTINGLOWEND")==1)
            {
                Debug.Log("MAIN LOWEND");
                Camera.main.renderingPath = RenderingPath.VertexLit;
                Debug.Log("APPLIED MAIN LOWEND");
            }
    }

    public void setCamPoint()
    {
    }

    /// <summary>
    /// Returns to the intro state with every effect timer and flag cleared. Start calls this, so
    /// the intro orbit begins with startRotAngle at 0 and slomoOffset at 0, not their initializers
    /// of 300 and 1.
    /// </summary>
    public void reset()
    {
        blockOffset = 0.0f;
        slomotimer = 0.0f;
        slomo = false;
        slomoOffset = 0.0f;
        spatkCamStatus = false;
        spatkOffset = 0.0f;
        endoffightoffset = 0.0f;
        endoffightstatus = false;
        slomoOffset = 0.0f;
        fliputscene_start = false;
        cutscene_start_timer = 0.0f;
        resultCamStatus = false;
        camState = 0;
        startRotAngle = 0.0f;
        Camera.main.transform.position = camPos;
        Camera.main.transform.eulerAngles = camEulerAngles;
        offset = playerObj.transform.position - transform.position;
        currentAngle = -150.0f;
        gameoverstatus = false;
        Camera.main.fieldOfView = 60.0f;
    }

    /// <summary>
    /// Clears the same effect state as reset but goes straight to state 1. It leaves the camera
    /// pose, offset and currentAngle as they are, so following resumes from where the camera is.
    /// </summary>
    public void resetForRevival()
    {
        blockOffset = 0.0f;
        slomotimer = 0.0f;
        slomo = false;
        slomoOffset = 0.0f;
        spatkCamStatus = false;
        spatkOffset = 0.0f;
        endoffightoffset = 0.0f;
        endoffightstatus = false;
        fliputscene_start = false;
        cutscene_start_timer = 0.0f;
        resultCamStatus = false;
        camState = 1;
        startRotAngle = 0.0f;
        gameoverstatus = false;
        Camera.main.fieldOfView = 60.0f;
    }
    /// <summary>
    /// The intro moves the opponent's render object to x = -100 while it shows the player, so this
    /// line puts it back at its fight position before following begins.
    /// </summary>
    public void triggerStartGame()
    {
        camState = 1;
        opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.localPosition = new Vector3(-0.021f, -0.789f, -0.297f);
        levelObj.SetActive(false);
        levelnumPS.SetActive(false);
        levelnumLight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clearing resultCamStatus makes updateVictoryCam aim at camPoint until triggerResultCamera is
    /// called.
    /// </summary>
    public void triggerGameOverCamera(bool _AIEnabled)
    {
        resultCamStatus = false;
        camState = 2;
        if (!_AIEnabled)
        {
            // playerWon is always the negation of _AIEnabled.
            playerWon = true;
        }
        else
        {
            playerWon = false;
        }
        gameoverstatus = true;
    }

    /// <summary>
    /// Orbits to 20 degrees past the winner's yaw. With t = deltaTime, each frame closes about 1/60
    /// of the remaining angle at 60 fps. A player win circles camPoint, and a loss circles the
    /// opponent, looking 0.8 units above its origin.
    /// </summary>
    private void processGameOverCam()
    {
        float newAngle = 0.0f;
        Camera.main.fieldOfView = 60.0f;
        if (playerWon)
        {
            newAngle = playerObj.transform.eulerAngles.y;
            currentAngle = Mathf.LerpAngle(currentAngle, newAngle+20.0f, Time.deltaTime);
            Quaternion rotation = Quaternion.Euler(0, currentAngle, 0);
            transform.position = camPoint.transform.position - (rotation * offset);
            transform.LookAt(camPoint.transform.position); 
        }
        else
        {
            newAngle = opponentObj.transform.eulerAngles.y;
            currentAngle = Mathf.LerpAngle(currentAngle, newAngle+20.0f, Time.deltaTime);
            Quaternion rotation = Quaternion.Euler(0, currentAngle, 0);
            transform.position = opponentObj.transform.position - (rotation * offset); 
            transform.LookAt(new Vector3(opponentObj.transform.position.x,opponentObj.transform.position.y+0.8f,opponentObj.transform.position.z)); 
        }
        
        
    }

     private float camShakeTimer;
     private bool camShakeStatus;
     private Vector3 camShakePos;
     private Vector3 originalcamPos;
     /// <summary>
     /// Records the current camera position and zeroes camShakePos. camShakePos is added to the
     /// orbit target in updateVictoryCam.
     /// </summary>
     public void triggerCameraShake()
     {
         camShakeTimer = 0.0f;
         camShakeStatus = true;
         camShakePos = Vector3.zero;
         originalcamPos = Camera.main.transform.position;
     }

     private float blockOffset;
     private float spatkOffset;
     private bool spatkCamStatus;
     private float endoffightoffset;
     private bool endoffightstatus;
     private float slomoOffset = 1.0f;
     /// <summary>
     /// updateIngameCam adds spatkOffset to the camera height. It grows by deltaTime up to 2 and
     /// then falls back at the same rate, so the camera rises by up to 2 units over about 2 seconds
     /// and then drops over about 2 more.
     /// </summary>
     public void triggerSpAtkCam()
     {
         spatkCamStatus = true;
         spatkOffset = 0.0f;
         triggerCameraShake();
     }

     /// <summary>
     /// endoffightoffset grows at 0.1 per second, so the end-of-fight framing lasts about 10
     /// seconds. The offset then stays at 1 and shifts x and z by 1 in normal following until a
     /// reset clears it.
     /// </summary>
     public void triggerEndOfFight()
     {
         endoffightstatus = true;
         endoffightoffset = 0.0f;
     }

     private bool slomo;
     private float slomotimer;
     private bool resultCamStatus;
     private void updateIngameCam()
     {
         // With t = deltaTime × 5, each Lerp closes about 8% of the remaining gap per frame at 60
         // fps.
         float lerpSpeed = 5.0f;
         if (spatkCamStatus)
         {
             if (spatkOffset>=2.0f)
             {
                 spatkOffset = 2.0f;
                 spatkCamStatus = false;
             }
             else
             {
                 spatkOffset+=Time.deltaTime;
             }
         }
         else
         {
             if (spatkOffset<=0.0f)
             {
                 spatkOffset = 0.0f;                 
             }
             else
             {
                 spatkOffset-=Time.deltaTime;
             }
         }
         
         // The branches have a fixed priority: block (look 0.1 higher, FOV toward 42), then
         // special attack (FOV toward 25), then slow motion, then the resting FOV. Only the first
         // true branch applies.
         if (playerObj.GetComponent<spriteAnimScript>().getBlockStatus())
         {
             blockOffset = Mathf.Lerp(blockOffset, 0.1f, Time.deltaTime * lerpSpeed);
             Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 42.0f, Time.deltaTime * lerpSpeed);
         }
         else if (playerObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
         {
             blockOffset = Mathf.Lerp(blockOffset, 0.1f, Time.deltaTime * lerpSpeed);
             Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25.0f, Time.deltaTime * lerpSpeed);
             
         }
         else if (slomo)
         {
             // During slow motion the FOV snaps to fov_ingame, which triggerSloMo set to 25. After
             // 0.1 s slomoOffset is cleared.
             Camera.main.fieldOfView = fov_ingame;
             if (slomotimer>=0.1f)
             {
                 slomotimer = 0.0f;
                 slomo = false;
                 slomoOffset = 0.0f;
             }
             else
             {
                 slomotimer+=Time.deltaTime;
             }
         }
         else
         {
             blockOffset = Mathf.Lerp(blockOffset, 0.0f, Time.deltaTime * lerpSpeed);
             Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fov_ingame, Time.deltaTime * lerpSpeed);
         }
         
         // The result camera overrides whatever branch ran above, fixing the FOV at 35 and the
         // look lift at 0.1.
         if (resultCamStatus)
         {
             Camera.main.fieldOfView = 35.0f;
             blockOffset = 0.1f;
         }
         
         float newAngle = camPoint.transform.eulerAngles.y;
         // The yaw eases toward camPoint's yaw plus 10 degrees at a rate of deltaTime, which is
         // slower than the position's rate of five times deltaTime.
         currentAngle = Mathf.LerpAngle(currentAngle, newAngle+10.0f, Time.deltaTime);
         Quaternion rotation = Quaternion.Euler(0, currentAngle, 0);
         // End-of-fight framing replaces the eased yaw with a fixed yaw 45 degrees less than
         // camPoint's. It anchors at height -0.1, zooms to FOV 20 and looks 0.3 above the player.
         if (endoffightstatus)
         {
             Camera.main.fieldOfView = 20.0f;
             rotation = Quaternion.Euler(0, camPoint.transform.eulerAngles.y-45.0f, 0);
             Vector3 newVector3_pos = new Vector3(camPoint.transform.position.x, -0.1f,camPoint.transform.position.z);
             transform.position = Vector3.Lerp(transform.position, newVector3_pos-(rotation*offset), Time.deltaTime * lerpSpeed);
             if (endoffightoffset>=1.0f)
             {
                 endoffightstatus = false;
             }
             else
             {
                 endoffightoffset += Time.deltaTime*0.1f;                 
             }
             transform.LookAt(new Vector3(playerObj.transform.position.x,playerObj.transform.position.y+0.3f,playerObj.transform.position.z)); 
         }
         if (!endoffightstatus)
         {
             transform.position = Vector3.Lerp(transform.position, camPoint.transform.position-(rotation*offset), Time.deltaTime * lerpSpeed);
             // After the lerp the height is overwritten. For example, slomoOffset 0.1 with
             // spatkOffset 0 gives y = 1.46, and slomoOffset and endoffightoffset are also added
             // to both x and z.
             transform.position = new Vector3(transform.position.x+slomoOffset+endoffightoffset, 1.36f+(slomoOffset*1.0f)+spatkOffset, transform.position.z+slomoOffset+endoffightoffset);
             if (resultCamStatus && !playerWon)
             {
                 // When the result is shown and the player lost, the camera looks slightly below
                 // the player's origin.
                 transform.LookAt(new Vector3(playerObj.transform.position.x,playerObj.transform.position.y-0.1f,playerObj.transform.position.z)); 
             }
             else
             {
                 transform.LookAt(new Vector3(camPoint.transform.position.x,camPoint.transform.position.y+blockOffset,camPoint.transform.position.z)); 
             }
         }
     }

     public void triggerSloMo()
     {
         slomotimer = 0.0f;
         slomo = true;
         // This lower FOV outlasts the 0.1 s of slow motion and stays until resetZoomIn or
         // triggerZoomIn changes it.
         fov_ingame = 25.0f;
         // The int overload returns 0 to 9. Values 0 to 5 (six of them) give +0.1 and values 6 to
         // 9 give -0.1, so the offset is positive about 60% of the time.
         int rand = UnityEngine.Random.Range(0, 10);
         if (rand<=5)
         {
             slomoOffset = 0.1f;
         }
         else
         {
             slomoOffset = -0.1f;
         }
     }

     public void triggerZoomIn()
     {
         // The int overload yields a whole number of degrees from 20 to 29.
         fov_ingame = UnityEngine.Random.Range(20, 30);
     }

     public void resetZoomIn()
     {
         fov_ingame = 38.0f;
     }
     public void triggerResultCamera()
     {
         resultCamStatus = true;
     }

    private bool fliputscene_start;
    private float cutscene_start_timer;
    private float startRotAngle = 300.0f;
    /// <summary>
    /// This method never changes camState; the intro runs until triggerStartGame or setCamState
    /// moves on. The orbit target advances 15 degrees per second, and the yaw trails it at 0.3 ×
    /// deltaTime, so the swing lags well behind.
    /// </summary>
    private void updateAtStartCam()
    {
        float lerpSpeed = 5.0f;
        blockOffset = 0.0f;
        Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 60.0f, Time.deltaTime * lerpSpeed);

        float angleIncrement = startRotAngle;
        currentAngle = Mathf.LerpAngle(currentAngle, angleIncrement+10, Time.deltaTime*0.3f);
        startRotAngle += Time.deltaTime*15.0f;
        Quaternion rotation = Quaternion.Euler(0, currentAngle, 0);
        transform.position = Vector3.Lerp(transform.position, camPoint.transform.position-(rotation*offset), Time.deltaTime * lerpSpeed);
        // On top of the eased orbit position, this adds a local-space drift of 6 units per second
        // downward and 8 units per second forward.
        transform.Translate(new Vector3(0,-Time.deltaTime*6.0f,Time.deltaTime*8.0f));
        // fliputscene_start makes the switch to the opponent run once. It snaps the yaw back to
        // -150 and pops the label in again with the opponent caption.
        if (cutscene_start_timer>=3.0f && fliputscene_start == false)
        {
            fliputscene_start = true;
            currentAngle = -150.0f;
            levelnumPS.SetActive(false);
            levelnumLight.gameObject.SetActive(false);
            levelObj.transform.localScale = new Vector3(0,0,0);
            levelnumLight.transform.position = new Vector3(-2.63f, 1.48f, -0.47f); 
            levelNameText.text = "OPPONENT LEVEL";
              LeanTween.delayedCall(0.1f, () =>
              { 
                  soundObj.GetComponent<soundScript>().playSwooshSound();
                  LeanTween.scale(levelObj,new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeInOutBounce);
              });
              LeanTween.delayedCall(0.5f, () =>
              { 
                  levelnumPS.SetActive(true);
                  levelnumLight.gameObject.SetActive(true);
              });
            
        }
        if (cutscene_start_timer>=3.0f)
        {
            // From 3 s on, the label shows the stored AI index plus one (a stored 0 displays "1").
            // The player's render object is moved out of view and the camera looks at the
            // opponent.
            levelNumText.text = ""+(ObscuredPrefs.GetInt("AIUPGINDEX") + 1);
            if(playerObj.GetComponent<spriteAnimScript>().renderObj != null)
                playerObj.GetComponent<spriteAnimScript>().renderObj.transform.localPosition = new Vector3(-100.0f, -0.789f, 0.0f);
            transform.LookAt(new Vector3(opponentObj.transform.position.x,opponentObj.transform.position.y+0.5f,opponentObj.transform.position.z)); 
            if(opponentObj.GetComponent<spriteAnimScript>().renderObj != null)
                opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.localPosition = new Vector3(-0.021f, -0.789f, -0.297f);
        }
        else
        {
            // Before 3 s the roles are reversed: the label shows the player's index plus one and
            // the opponent is moved out of view.
            levelNumText.text = ""+(ObscuredPrefs.GetInt("UPGINDEX") + 1);
            if(opponentObj.GetComponent<spriteAnimScript>().renderObj != null)
                opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.localPosition = new Vector3(-100.0f, -0.789f, 0.0f);
            transform.LookAt(new Vector3(playerObj.transform.position.x+0.1f,playerObj.transform.position.y+0.5f,playerObj.transform.position.z+0.4f)); 
        }
        // The timer advances only while this state runs, so pausing freezes the intro's 3-second
        // switch.
        cutscene_start_timer+=Time.deltaTime;
    }

    /// <summary>
    /// Repeats the intro's slow orbit, with the FOV easing toward 70, the height pinned at 1.66 and
    /// camShakePos added to the target. The camera looks at camPoint unless the result is shown and
    /// the player lost, in which case it looks 0.2 above the opponent.
    /// </summary>
    private void updateVictoryCam()
    {
        float lerpSpeed = 5.0f;
        blockOffset = 0.0f;
        Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 70.0f, Time.deltaTime * lerpSpeed);
        
        float angleIncrement = startRotAngle;
        currentAngle = Mathf.LerpAngle(currentAngle, angleIncrement+10, Time.deltaTime*0.3f);
        startRotAngle += Time.deltaTime*15.0f;
        Quaternion rotation = Quaternion.Euler(0, currentAngle, 0);
        transform.position = Vector3.Lerp(transform.position, camShakePos+(camPoint.transform.position-(rotation*offset)), Time.deltaTime * lerpSpeed);
        transform.position = new Vector3(transform.position.x,1.66f,transform.position.z);
        
        if (resultCamStatus)
        {
            Debug.Log("here...");
            if (playerWon)
            {
                transform.LookAt(new Vector3(camPoint.transform.position.x,camPoint.transform.position.y+blockOffset,camPoint.transform.position.z));           
            }
            else
            {
                transform.LookAt(new Vector3(opponentObj.transform.position.x,opponentObj.transform.position.y+0.2f,opponentObj.transform.position.z));           
            }
        }
        else
        {
            transform.LookAt(new Vector3(camPoint.transform.position.x,camPoint.transform.position.y+blockOffset,camPoint.transform.position.z));           
        }
        
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // When paused, this returns before any state update, so the camera and every timer stop
        // moving.
        if (logicObj.GetComponent<logicScript>().getPauseStatus())
        {
            return;
        }
        
        if (camState == 0)
        {
            updateAtStartCam();
        }
        if (camState == 1)
        {
            updateIngameCam();
        }
        if (camState == 2)
        {
            updateVictoryCam();
        }

    }

    /// <summary>
    /// Sets the state directly with no reset of flags or pose. A value outside 0 to 2 leaves the
    /// camera untouched each frame.
    /// </summary>
    public void setCamState(int i)
    {
        camState = i;
    }
}
