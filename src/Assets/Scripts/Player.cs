/*
 * Grid movement and sound feedback for a player who moves one unit per key release. Move reads
 * input and sets the integer state to a sound code. AudioEngine runs right after it in the same
 * Update, plays the matching clip and resets state to 0. New input is ignored while playerAudio is
 * still playing or after the game has finished. Wall bumps cost health through ChekWall,
 * PlayerShoot probes the facing direction by raycast to choose a distance sound, and Victory or
 * GameOver stop the timed ambience and show a menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public Text score;
    public int scoreVal;
    public GameObject gameOverMenu;
    public GameObject victoryMenu;
    public GameObject controlPanel;

    public AudioSource playerAudio;
    public AudioSource soundEffects;
    public AudioSource backgroundSource;

    /// <summary>
    /// Sound code for AudioEngine: 1 near, 5 medium, 6 far, 7 close wall, 2 footstep, 3 open path,
    /// 4 back-to-wall clip, 8 wall hit, 9 victory; 0 means nothing pending.
    /// </summary>
    private int state = 0;

    public AudioClip sentTowall;
    public AudioClip backTowall;
    public AudioClip backgroundMusic;
    public AudioClip closeWall;
    public AudioClip nearWall;
    public AudioClip medWall;
    public AudioClip farWall;
    public AudioClip dead;
    public AudioClip ambiance1;
    public AudioClip ambiance2;
    public AudioClip instans1;
    public AudioClip instans2;
    public AudioClip instans3;
    public AudioClip instans4;
    public AudioClip instans5;
    public AudioClip instans6;
    public AudioClip footStep1;
    public AudioClip footStep2;
    public AudioClip footStep3;
    public AudioClip footStep4;
    public AudioClip footStep5;
    public AudioClip footStep6;
    public AudioClip footStep7;
    public AudioClip footStep8;
    public AudioClip hitWall1;
    public AudioClip hitWall2;
    public AudioClip hitWall3;
    public AudioClip hitWall4;
    public AudioClip victory;

    /// <summary>
    /// Index of the last footstep clip, used to avoid playing the same one twice in a row.
    /// </summary>
    private int lastRandFootstep = 0;
    public bool isFinshed = false;

    /// <summary>
    /// Filled from the inspector clips in Awake so a random index can pick a clip; entries are cast
    /// back to AudioClip when played.
    /// </summary>
    Object[] ambianceContainer;
    Object[] instansContainer;
    Object[] footStepContainer;
    Object[] hitWallContainer;

    public bool test = true;

    private void Awake()
    {
        ambianceContainer = new Object[2];
        instansContainer = new Object[6];
        ambianceContainer[0] = ambiance1;
        ambianceContainer[1] = ambiance2;
        instansContainer[0] = instans1;
        instansContainer[1] = instans2;
        instansContainer[2] = instans3;
        instansContainer[3] = instans4;
        instansContainer[4] = instans5;
        instansContainer[5] = instans6;
        footStepContainer = new Object[8];
        footStepContainer[0] = footStep1;
        footStepContainer[1] = footStep2;
        footStepContainer[2] = footStep3;
        footStepContainer[3] = footStep4;
        footStepContainer[4] = footStep5;
        footStepContainer[5] = footStep6;
        footStepContainer[6] = footStep7;
        footStepContainer[7] = footStep8;
        hitWallContainer = new Object[4];
        hitWallContainer[0] = hitWall1;
        hitWallContainer[1] = hitWall2;
        hitWallContainer[2] = hitWall3;
        hitWallContainer[3] = hitWall4;

    }

    void Start()
    {
        isFinshed = false;
        // Health starts at 5, and each wall bump found by ChekWall subtracts one.
        scoreVal = 5;

        // The first ambience plays after 30 s and then every 30 s, and one-shot effects play every
        // 20 s; Victory and GameOver cancel both by name.
        InvokeRepeating("SoundEffectsAmbians", 30.0f, 30.0f);
        InvokeRepeating("SoundEffectsInstants", 20.0f, 20.0f);

    }

    void Update()
    {
        Move();
        AudioEngine();

    }

    void damage()
    {
        scoreVal--;
        score.text = "HEALTH : " + scoreVal;
    }

    void Move()
    {
        // Waiting for playerAudio to finish lets each move's sound play out before the next input
        // counts; the camera follows the same rule.
        if (!playerAudio.isPlaying && !isFinshed)
        {

            // GameOver runs here once health reaches 0 and sets isFinshed, so this branch is not
            // reached again.
            if (scoreVal <= 0)
            {
                GameOver();

            }
            // GetButtonUp fires on release, and the else-if chain handles at most one button per
            // frame. A blocked move sets state 8 instead of 2.
            if (Input.GetButtonUp("W"))
            {

                if (ChekWall(new Vector3(0, 1)))
                {
                    transform.position += new Vector3(0, 1);
                    state = 2;
                }
                else
                {
                    state = 8;
                }

            }
            else if (Input.GetButtonUp("S"))
            {

                if (ChekWall(new Vector3(0, -1)))
                {
                    transform.position += new Vector3(0, -1);
                    state = 2;
                }
                else
                {
                    state = 8;
                }
            }
            else if (Input.GetButtonUp("E")) ;
            else if (Input.GetButtonUp("Q")) ;
            else if (Input.GetButtonUp("D"))
            {

                if (ChekWall(new Vector3(1, 0)))
                {
                    transform.position += new Vector3(+1, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }
            }
            else if (Input.GetButtonUp("A"))
            {

                if (ChekWall(new Vector3(-1, 0)))
                {
                    transform.position += new Vector3(-1, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }
            }
            else if (Input.GetButtonUp("R"))
            {
                PlayerShoot();
            }
            else if (Input.GetButtonUp("T"))
            {
                // T and Y turn the player 90 degrees about z in opposite directions;
                // roundTheDirection reads this angle for Fire1 and PlayerShoot.
                transform.RotateAround(transform.position, transform.forward, 90);
            }
            else if (Input.GetButtonUp("Y"))
            {
                transform.RotateAround(transform.position, transform.forward, -90);
            }else if(Input.GetButtonUp("Fire1"))
            {
                Debug.Log("helllll");
                // Fire1 steps one unit in the facing direction, snapped to the nearest axis.
                Vector2 dir = roundTheDirection();
                if(ChekWall(dir))
                {
                  transform.position += new Vector3(dir.x, dir.y, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }
            }
        }

    }

    void AudioEngine()
    {

        if (state == 1)
        {
            playerAudio.clip = nearWall;
            playerAudio.Play();

            state = 0;
        }
        else if (state == 2)
        {
            // Picks 0 to 7, and a repeat of the last index becomes (last + 1) % 7: a repeated 3
            // gives 4, and a repeated 7 gives 1.
            int rand = Random.Range(0, 8);

            if (rand == lastRandFootstep)
            {
                rand = (lastRandFootstep + 1) % 7;

            }

            Debug.Log("Rand:" + rand);

            playerAudio.clip = (AudioClip)footStepContainer[rand];
            playerAudio.Play();
            state = 0;
            lastRandFootstep = rand;
        }
        else if (state == 3)
        {
            playerAudio.clip = sentTowall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 4)
        {
            playerAudio.clip = backTowall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 5)
        {
            playerAudio.clip = medWall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 6)
        {
            playerAudio.clip = farWall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 7)
        {
            playerAudio.clip = closeWall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 8)
        {
            // Any of the four hit clips, index 0 to 3.
            int rand = Random.Range(0, 4);
            playerAudio.clip = (AudioClip)hitWallContainer[rand];
            playerAudio.Play();
            state = 0;

        }
        else if (state == 9)
        {
            // A quick 0.1 s fade of the current clip before the victory sound on the separate
            // effects source.
            StartCoroutine(AudioFadeOut.FadeOut(playerAudio, 0.1f));

            soundEffects.clip = victory;
            soundEffects.Play();
            state = 0;
        }
    }

    /// <summary>
    /// Returns true when the unit step is free. With test set, no raycast happens, every step is
    /// allowed and no damage is taken. Otherwise a collider within 1 unit blocks the step and costs
    /// one health.
    /// </summary>
    bool ChekWall(Vector3 direction)
    {
        if (test == false)
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, direction.normalized, 1.0f);

            if (hit.collider != null)
            {
                damage();
                return false;
            }
            else
            {
                return true;
            }
        }
        else
            return true;
        
    }

    void SoundEffectsAmbians()
    {
        float rand = Random.Range(0.0f, 2.0f);

        // Truncating the float to int gives the clip index, so 1.7 selects ambiance2.
        soundEffects.clip = (AudioClip)ambianceContainer[(int)rand];
        soundEffects.Play();
    }

    void SoundEffectsInstants()
    {
        // Same truncation, so 4.2 selects instans5.
        float rand = Random.Range(0.0f, 6.0f);
        soundEffects.clip = (AudioClip)instansContainer[(int)rand];
        soundEffects.Play();
    }


    /// <summary>
    /// Ends play on victory: fades the player and music sources, stops the timed effects, loops the
    /// victory clip, swaps the control panel for the victory menu and sets isFinshed so Move
    /// ignores input.
    /// </summary>
    public void Victory()
    {
        StartCoroutine(AudioFadeOut.FadeOut(playerAudio, 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(backgroundSource, 1.0f));
        CancelInvoke("SoundEffectsAmbians");
        CancelInvoke("SoundEffectsInstants");
        soundEffects.clip = victory;
        soundEffects.Play();
        soundEffects.loop = true;
        state = 0;
        controlPanel.SetActive(false);
        victoryMenu.SetActive(true);
        isFinshed = true;
    }

    /// <summary>
    /// Same shutdown as Victory, but loops the death clip and shows the game-over menu.
    /// </summary>
    public void GameOver()
    {
        StartCoroutine(AudioFadeOut.FadeOut(playerAudio, 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(backgroundSource, 1.0f));
        CancelInvoke("SoundEffectsAmbians");
        CancelInvoke("SoundEffectsInstants");
        soundEffects.clip = dead;
        soundEffects.Play();
        soundEffects.loop = true;
        state = 0;
        controlPanel.SetActive(false);
        gameOverMenu.SetActive(true);
        isFinshed = true;


    }

    /// <summary>
    /// Snaps the z rotation to one of four axes: up around 0, left around 90, down around 180 and
    /// right around 270. For example, 100 degrees gives left and 320 gives up.
    /// </summary>
    Vector2 roundTheDirection()
    {
        float v = transform.eulerAngles.z;

        Debug.Log(v);

        Vector2 dir = new Vector2();

        if (v >= 0 && v <= 45)
        {
            dir = Vector2.up;
        }
        else if (v > 45 && v <= 135)
        {
            dir = Vector2.left;
        }
        else if (v > 135 && v <= 225)
        {
            dir = Vector2.down;
        }
        else if (v > 225 && v < 315)
        {
            dir = Vector2.right;
        }
        else if (v >= 315 && v <= 360)
        {
            dir = Vector2.up;
        }
        Debug.Log(dir);


        return dir.normalized;
    }

    public void PlayerShoot()
    {
        Vector2 dir = roundTheDirection();

        // Probes up to 4 units in the snapped facing direction; the R key triggers this, and Merg
        // calls it when |shootX| passes its threshold.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, 4f);

        if (hit.collider != null)
        {
            Debug.Log("ITS A WALL");

            Vector3 wallPoint = new Vector3(hit.point.x, hit.point.y, 0f);
            Vector3 toWall = wallPoint - transform.position;
            Debug.Log(toWall.magnitude);

            Debug.DrawRay(transform.position, dir * 3, Color.red);
            // Distance to the hit point chooses the sound: under 1 is close, 1 to 1.5 near, above
            // 1.5 to 2.5 medium and above 2.5 to 3.5 far, so 2.0 gives state 5. Hits beyond 3.5
            // leave state unchanged.
            if (toWall.magnitude >= 0 & toWall.magnitude < 1f)
                state = 7;
            else if (toWall.magnitude >= 1f & toWall.magnitude <= 1.5f)
                state = 1;
            else if (toWall.magnitude > 1.5f & toWall.magnitude <= 2.5f)
                state = 5;
            else if (toWall.magnitude > 2.5f & toWall.magnitude <= 3.5f)
                state = 6;

        }
        else
        {
            Debug.Log("YOU CAN GO ");
            // With nothing within 4 units, the open-path clip plays.
            state = 3;

        }


    }
}
