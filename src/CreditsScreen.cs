/*
 * Scrolls an end-credits roll upward over a background image, then hands off to another object
 * once the roll has passed the top of the screen. Start builds four multi-line strings that share
 * one top edge: headings, centered lines, right-aligned names and left-aligned roles. Every line
 * break is appended to all four strings at once, so a line in one column stays level with the same
 * line in the others. Update moves the shared top edge up each frame, toggles a faster speed on
 * key presses and calls Finished once the block has gone. OnGUI draws each column with its own
 * color and alignment, and OnEnable resets position and speed so the roll can play again when the
 * object is reactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreditsScreen : MonoBehaviour
{
    /// <summary>
    /// Drawn across the display area behind everything else.
    /// </summary>
    public Texture2D Background;
    /// <summary>
    /// Switched on by Finished once the roll is over.
    /// </summary>
    public GameObject FinishedObject;
    /// <summary>
    /// Scrolled ahead of the text, drawn centered at half the display width with its aspect ratio
    /// kept.
    /// </summary>
    public Texture2D TheBarnUI;
    public AudioClip BGMusic;
    /// <summary>
    /// Percent of the display height moved per second; at 1 and a height of 864 pixels the roll
    /// climbs about 8.6 pixels a second.
    /// </summary>
    public float ScrollSpeed = 1;
    /// <summary>
    /// Factor applied to ScrollSpeed and removed again by the speed-up toggle.
    /// </summary>
    public float SpeedUpFactor = 8;
    /// <summary>
    /// Seconds of updating before key presses can toggle the speed.
    /// </summary>
    public float SpeedUpDelay = 1;
    /// <summary>
    /// The four text rects start at the same y and Update moves them together, so their lines stay
    /// level.
    /// </summary>
    private Rect _rectTheBarn;
    private Rect _rectCreditsLeft;
    private Rect _rectCreditsRight;
    private Rect _rectCreditsMiddle;
    private Rect _rectCreditsTitles;
    /// <summary>
    /// Top edge of the text block in GUI pixels; it decreases as the roll scrolls.
    /// </summary>
    private float _yPos;
    private float _speedUpDelayTimer;
    /// <summary>
    /// True while ScrollSpeed holds the multiplied value, so the value is divided back exactly
    /// once.
    /// </summary>
    private bool _isSpedUp = false;
    /// <summary>
    /// Name to role pairs, shown with the name in the left column and the role in the right.
    /// </summary>
    private Dictionary<string, string> _devTeam;
    /// <summary>
    /// An entry whose key is empty becomes a blank row.
    /// </summary>
    private Dictionary<string, string> _taldazaTeam;
    /// <summary>
    /// Names shown two to a row under the last heading, filled by AddContributors.
    /// </summary>
    private List<string> _contributors;


    /// <summary>
    /// One string per column; all four must keep the same number of line breaks.
    /// </summary>
    private string _creditsLeft;
    private string _creditsRight;
    private string _creditsMiddle;
    private string _creditsTitles;


    /// <summary>
    /// Builds all credit text once and places every rect relative to the display area from
    /// GUIState, so GUIState.Initialize must have run before this.
    /// </summary>
    void Start()
    {
        _devTeam = new Dictionary<string, string>
        {
            {"emrys quint", "creative lead"},
            {"tobin quint", "technical lead"},
            {"lorne abernath", "marketing director"}
        };

        _taldazaTeam = new Dictionary<string, string>
        {
            {"corin t. halloway", "producer" },
            {"ansgar pell ostrander", "producer" },
            {string.Empty, string.Empty },
            {"perrin castell", "voice of sam" },
            {"jory fenwick", "voice of josh" },
            {"tamsin vale", "voice of michelle" },
            {"ulric brennagh", "voice of chris" },
            {"wren halsey", "voice of nikki" },
            {"soren achterberg", "voice of russell" },
        };

        _contributors = new List<string>();
        AddContributors();

        // The image starts just below the bottom of the display area, and the text starts
        // two-thirds of a display height below the image.
        _yPos = GUIState.ScreenY + GUIState.ScreenHeight;
        // Height over width, used to keep the image's aspect ratio at half the display width.
        float textureProportion = (float)TheBarnUI.height / TheBarnUI.width;
        _rectTheBarn = new Rect(GUIState.ScreenX + (GUIState.ScreenWidth / 4), _yPos, (GUIState.ScreenWidth / 2), (GUIState.ScreenWidth / 2) * textureProportion);
        _yPos += (GUIState.ScreenHeight * 2f / 3f);

        float fsize = GUIState.MenuFontSize;
        // Rough text height in rows times font size: each paired entry counts as two rows, plus
        // one row per contributor, plus 20 spare. With 3 + 9 entries and 119 contributors this is
        // 163 rows. Update ends the roll when this height has scrolled off the top, so a value
        // that is too small cuts the roll short.
        float height = ((_devTeam.Count + _taldazaTeam.Count) * 2 + _contributors.Count + 20) * fsize;

        // The left column ends one font size short of the center and the right column begins at
        // the center, leaving a gap of one font size between names and roles.
        _rectCreditsLeft = new Rect(GUIState.ScreenX, _yPos, (GUIState.ScreenWidth / 2) - fsize, height);
        _rectCreditsRight = new Rect(_rectCreditsLeft.x + _rectCreditsLeft.width + fsize, _yPos, GUIState.ScreenWidth / 2, height);
        // Centered lines and headings span the full width.
        _rectCreditsMiddle = new Rect(GUIState.ScreenX, _yPos, GUIState.ScreenWidth, height);
        _rectCreditsTitles = _rectCreditsMiddle;

        // The headings column begins with its first heading on row one.
        _creditsTitles = "Talvito Studio";
        _creditsMiddle = string.Empty;
        _creditsLeft = string.Empty;
        _creditsRight = string.Empty;

        WriteToAllCredits("\n");

        foreach (var dev in _devTeam)
        {
            // The name goes left with a colon and the role goes right, on the same row.
            _creditsLeft += dev.Key + ":";
            _creditsRight += dev.Value;
            WriteToAllCredits("\n");
        }

        WriteToAllCredits("\n\n");

        // A heading is appended to the headings column only; the newline after it gives every
        // other column a matching blank row.
        _creditsTitles += "Ixvetor Production Films";
        WriteToAllCredits("\n");

        foreach (var member in _taldazaTeam)
        {
            // The empty key adds a blank row in every column, separating the producers from the
            // voice cast.
            if (!string.IsNullOrEmpty(member.Key))
            {
                _creditsLeft += member.Key + ":";
                _creditsRight += member.Value;
            }
            WriteToAllCredits("\n");
        }

        WriteToAllCredits("\n");
        // Music and art credits sit in the centered column, one per row.
        WriteToMiddle("original music created + performed by bram ellery");
        WriteToAllCredits("\n");
        WriteToMiddle("\"harvest\" by rebel flesh");
        WriteToMiddle("(8 bit remix by garnet sowerby)");
        WriteToAllCredits("\n");
        WriteToMiddle("box art by vesper lindqvist");
        WriteToAllCredits("\n");
        WriteToMiddle("menu screen artwork based on work by");
        WriteToMiddle("holt pemberly of sadist art designs");
        WriteToAllCredits("\n\n");

        _creditsTitles += "The Barn: The Video Game tv commercial";
        WriteToAllCredits("\n");
        WriteToMiddle("written by");
        WriteToMiddle("corin t. halloway, ivor ashdown + perrin castell");
        WriteToAllCredits("\n");
        WriteToMiddle("produced by ixvetor production studios, llc");
        WriteToAllCredits("\n");

        // These pairs are written directly rather than from a collection; each still needs its
        // newline to keep the columns aligned.
        _creditsLeft += "corin t. halloway:";
        _creditsRight += "director";
        WriteToAllCredits("\n");

        _creditsLeft += "ivor ashdown:";
        _creditsRight += "director of photography";
        WriteToAllCredits("\n");

        _creditsLeft += "dace + odessa thistlewood:";
        _creditsRight += "special effects makeup";
        WriteToAllCredits("\n");

        _creditsLeft += "kerrin mallory:";
        _creditsRight += "visual effects";
        WriteToAllCredits("\n\n");

        WriteToMiddle("cast");
        _creditsLeft += "quill dunstan:";
        _creditsRight += "stacey";
        WriteToAllCredits("\n");

        _creditsLeft += "rafe tallow:";
        _creditsRight += "kevin";
        WriteToAllCredits("\n");

        _creditsLeft += "perrin castell:";
        _creditsRight += "sam";
        WriteToAllCredits("\n");

        _creditsLeft += "oren k. tallow:";
        _creditsRight += "the boogeyman";
        WriteToAllCredits("\n");

        _creditsLeft += "mirela halloway:";
        _creditsRight += "hallowed jack";
        WriteToAllCredits("\n");

        _creditsLeft += " perrin castell:";
        _creditsRight += "hallowed jack";
        WriteToAllCredits("\n");

        _creditsLeft += "corin t. halloway:";
        _creditsRight += "the candycorn scarecrow";
        WriteToAllCredits("\n");
        WriteToAllCredits("\n\n");

        _creditsTitles += "Special Thanks";
        WriteToAllCredits("\n");

        // Contributors are laid out two per row: even indexes go in the left column and odd
        // indexes in the right. With 119 names, the last one (index 118) has no partner, so its
        // row has text only on the left.
        for (int i = 0; i < _contributors.Count; i += 2)
        {
            _creditsLeft += _contributors[i];
            if (i + 1 < _contributors.Count)
            {
                _creditsRight += _contributors[i + 1];
            }
            WriteToAllCredits("\n");
        }

        WriteToAllCredits("\n\n\n\n");

        WriteToMiddle("based on the motion picture \"the barn\"");
        WriteToMiddle("by ixvetor production films");
        WriteToAllCredits("\n\n");

        WriteToMiddle("www.filmstudio.example");
        WriteToMiddle("www.moviepage.example");
        WriteToMiddle("www.gamestudio.example");
        WriteToMiddle("www.studiopage.example");
        WriteToAllCredits("\n\n\n\n");

        // The final heading gets no trailing newline; it is the last row of the block.
        _creditsTitles += "Thanks for playing!";
    }
    /// <summary>
    /// Runs on every activation, including the first one, which comes before Start. Undoes a
    /// speed-up left on from the last run and puts the text one and two-thirds display heights
    /// below the top of the display area, the same place Start chooses. Then starts the background
    /// music.
    /// </summary>
    void OnEnable()
    {
        if (_isSpedUp)
        {
            ScrollSpeed /= SpeedUpFactor;
        }
        _yPos = GUIState.ScreenY + (GUIState.ScreenHeight * (3f / 3f + 2f / 3f));
        _isSpedUp = false;
        GameState.PlaySong(BGMusic, true);
    }
    void Update()
    {
        // At ScreenHeight 864, speed 1 and 60 frames a second, this moves about 0.144 pixels per
        // frame.
        _yPos -= (Time.deltaTime * ScrollSpeed * GUIState.ScreenHeight / 100);
        _rectCreditsLeft.y = _yPos;
        _rectCreditsRight.y = _yPos;
        _rectCreditsMiddle.y = _yPos;
        _rectCreditsTitles.y = _yPos;
        _speedUpDelayTimer += Time.deltaTime;

        // Keeps the image two-thirds of a display height above the text, the same gap that Start
        // sets.
        _rectTheBarn.y = _yPos - (GUIState.ScreenHeight * 2f / 3f);

        // Ends the roll once the bottom of the text block (top plus estimated height) is above the
        // screen's top edge.
        if (_yPos + _rectCreditsLeft.height < 0)
        {
            Finished();
        }



        // Any key toggles between normal and multiplied speed; dividing by the same factor
        // restores the original value, e.g. 1 to 8 and back to 1 with the default factor.
        if (Input.anyKeyDown && _speedUpDelayTimer >= SpeedUpDelay)
        {
            if (_isSpedUp)
            {
                ScrollSpeed /= SpeedUpFactor;
                _isSpedUp = false;
            }
            else
            {
                ScrollSpeed *= SpeedUpFactor;
                _isSpedUp = true;
            }
        }
    }
    /// <summary>
    /// Draws back to front: background, image, then the four columns. The label style is shared
    /// through the skin, so each column sets its own alignment and color before drawing, and
    /// ResetLabel restores the shared style for other screens.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = GUIState.GuiSkin;
        GUI.DrawTexture(GUIState.FullScreenRect(), Background);

        GUI.DrawTexture(_rectTheBarn, TheBarnUI);

        GUI.skin.label.fontSize = GUIState.MenuFontSize;
        GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUI.Label(_rectCreditsTitles, _creditsTitles);

        GUI.skin.label.normal.textColor = Color.white;
        GUI.Label(_rectCreditsMiddle, _creditsMiddle);

        GUI.skin.label.alignment = TextAnchor.UpperRight;
        GUI.Label(_rectCreditsLeft, _creditsLeft);

        GUI.skin.label.alignment = TextAnchor.UpperLeft;
        GUI.Label(_rectCreditsRight, _creditsRight);

        GUIState.ResetLabel();


    }

    /// <summary>
    /// Used for every line break so the four columns keep equal row counts.
    /// </summary>
    void WriteToAllCredits(string in_value)
    {
        _creditsLeft += in_value;
        _creditsRight += in_value;
        _creditsMiddle += in_value;
        _creditsTitles += in_value;
    }
    /// <summary>
    /// Adds a centered line; the newline that follows goes to every column, leaving blank rows
    /// beside it.
    /// </summary>
    void WriteToMiddle(string value)
    {
        _creditsMiddle += value;
        WriteToAllCredits("\n");
    }
    /// <summary>
    /// Deactivating this object stops its Update, and FinishedObject takes over.
    /// </summary>
    void Finished()
    {
        _yPos = GUIState.ScreenHeight * (3f / 3f + 2f / 3f);
        gameObject.SetActive(false);
        FinishedObject.SetActive(true);
    }


    /// <summary>
    /// Fills the thanks list in display order; the pairing loop in Start reads it by index.
    /// </summary>
    void AddContributors()
    {
        _contributors.Add("imelda fenwick");
        _contributors.Add("alaric pym");
        _contributors.Add("bastien crowle");
        _contributors.Add("fenn brisk");
        _contributors.Add("lucan hartigan");
        _contributors.Add("the lantern loft");
        _contributors.Add("otto calloway");
        _contributors.Add("piran stroud");
        _contributors.Add("cassius rell");
        _contributors.Add("leander voss ii");
        _contributors.Add("hollis hartigan");
        _contributors.Add("idris penhallow");
        _contributors.Add("oren tallow");
        _contributors.Add("leander fairweather");
        _contributors.Add("leander quarles");
        _contributors.Add("torin blackwood");
        _contributors.Add("evander siske");
        _contributors.Add("silvan keppel");
        _contributors.Add("quill ormsby");
        _contributors.Add("ysolde garrick");
        _contributors.Add("fabian thorne");
        _contributors.Add("cosmo hadley");
        _contributors.Add("fennick lowry");
        _contributors.Add("liesel tarrant");
        _contributors.Add("aurek benning");
        _contributors.Add("fennick stroma");
        _contributors.Add("ambrose kettering");
        _contributors.Add("dace corrigan");
        _contributors.Add("mossfrog99");
        _contributors.Add("evander pryce");
        _contributors.Add("bertram osric haverly");
        _contributors.Add("caspian r lindell");
        _contributors.Add("ottilie calloway");
        _contributors.Add("percival calloway");
        _contributors.Add("ruarc tennant");
        _contributors.Add("marisol + gideon aske");
        _contributors.Add("lucius ferrand");
        _contributors.Add("orrin delacourt");
        _contributors.Add("stellan pryor");
        _contributors.Add("torin kilbride");
        _contributors.Add("quill asquith");
        _contributors.Add("corin whitlock");
        _contributors.Add("tiberius k. hallam");
        _contributors.Add("alistair kilbride");
        _contributors.Add("severin coyle");
        _contributors.Add("elowen brack");
        _contributors.Add("roderick tavish");
        _contributors.Add("barnaby k stoll");
        _contributors.Add("magnus ferreira");
        _contributors.Add("hamish dorrell");
        _contributors.Add("lucan ostby");
        _contributors.Add("fenn garside");
        _contributors.Add("kit ostby-harrowgate");
        _contributors.Add("edda vinter");
        _contributors.Add("evander loxley");
        _contributors.Add("dace wetherell");
        _contributors.Add("torvald brinkley");
        _contributors.Add("fabiano t kerslake");
        _contributors.Add("aurelio penrose");
        _contributors.Add("kip");
        _contributors.Add("gareth mowbray");
        _contributors.Add("dace hollingworth");
        _contributors.Add("torin aldgate");
        _contributors.Add("petra aldgate");
        _contributors.Add("dace fallon");
        _contributors.Add("rosalind yelverton");
        _contributors.Add("cedric arkwright");
        _contributors.Add("godfrey tansley");
        _contributors.Add("gloomvisage");
        _contributors.Add("lazlo medeiros");
        _contributors.Add("fennick brisk");
        _contributors.Add("hester blackwood");
        _contributors.Add("ines mabry kilbride");
        _contributors.Add("hugo vandermeer");
        _contributors.Add("osgood pike");
        _contributors.Add("hester calder");
        _contributors.Add("evander rusk");
        _contributors.Add("reginald p aldgate");
        _contributors.Add("barnaby colquhoun");
        _contributors.Add("idris mcallister");
        _contributors.Add("barney quillon");
        _contributors.Add("1234 sample court");
        _contributors.Add("dorian haskett");
        _contributors.Add("ezra dumont");
        _contributors.Add("linus goodwin");
        _contributors.Add("cassius renner");
        _contributors.Add("cassius oyelaran");
        _contributors.Add("kai pettigrew");
        _contributors.Add("greta moncada");
        _contributors.Add("holt e steinhardt");
        _contributors.Add("rory pennington");
        _contributors.Add("faye gwillim");
        _contributors.Add("celeste harwood");
        _contributors.Add("orhan selim kaya");
        _contributors.Add("evander mott");
        _contributors.Add("enoch tully");
        _contributors.Add("leander ashworth");
        _contributors.Add("conrad finlay");
        _contributors.Add("oren bexley");
        _contributors.Add("leander kilbride");
        _contributors.Add("jasper l ebner");
        _contributors.Add("toby granger");
        _contributors.Add("caspian stoll");
        _contributors.Add("oren ashdown");
        _contributors.Add("maren lyle");
        _contributors.Add("stellan fassbinder");
        _contributors.Add("rico montalvo");
        _contributors.Add("teodor ostrander");
        _contributors.Add("boone kalogeros");
        _contributors.Add("quill tresham");
        _contributors.Add("lark montalvo");
        _contributors.Add("dario feeney");
        _contributors.Add("ivor ashdown");
        _contributors.Add("agatha m prewitt");
        _contributors.Add("delphine kovar");
        _contributors.Add("anton kovar");
        _contributors.Add("odile v castell");
        _contributors.Add("clementine ruhl");
        _contributors.Add("pip");
    }

}
