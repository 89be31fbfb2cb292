// One test a job of ../shared/JOBS.md, each followed by the rules that job rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the game's jobs end to end by typing lines through Game.Play and reading either the
/// returned screen text or private fields through Town.Get. Each test loads a fresh town, often
/// with a design callback that changes fields before the first frame, then plays frames ("N wait"
/// runs N of them) and asserts. The town, LevelManager.levelManager and AudioManager.audioManager
/// are shared statics, which is why Game.cs turns off parallel test runs.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Expected colours are compared as text. Color.ToString prints each channel to one decimal, so
    /// a channel of 0.498 still matches 0.5.
    /// </summary>
    static string Colour(float r, float g, float b) => new Color(r, g, b).ToString();

    /// <summary>
    /// Allows 0.001 of drift, since positions and facings come through trig and quaternion products
    /// that leave float error.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " is not " + actual);

    [Fact]
    public void Menu_PagesThroughHowToPlayAndCreditsAndExitQuits()
    {
        Game.Load();
        // Each screen's text starts with its name and a bar, so StartsWith pins the screen without
        // fixing the rest of the line.
        Assert.StartsWith("how to play 1 |", Game.Play("how to play"));
        Assert.StartsWith("how to play 2 |", Game.Play("click"));
        Assert.StartsWith("menu |", Game.Play("click"));
        Assert.StartsWith("credits |", Game.Play("credits"));
        Assert.StartsWith("menu |", Game.Play("click"));
        Game.Play("exit");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void Start_ShowsBothHelpScreensWithTheClockRunningThenPlays()
    {
        Town town = Game.Load();
        var movement = town.Player.GetComponent<MovementController>();
        Assert.StartsWith("help 1 | clock 0 | crosshair, cursor locked |", Game.Play("start"));
        Assert.True(movement.canMove);
        // Thirty-eight frames later help 1 is still up but the clock reads 4, so the clock runs
        // under the help screens.
        Assert.StartsWith("help 1 | clock 4 |", Game.Play("38 wait"));
        // The gift name is read back from the level's wanted letter, so the expected preview
        // follows whichever letter this run picked. The preview is a copy, hence the (Clone)
        // suffix.
        string gift = LevelManager.levelManager.mailToFind.GetComponent<Mail>().gift.name;
        Assert.StartsWith("help 2 with " + gift + "(Clone) spinning | clock 5 |", Game.Play("wait"));
        Assert.False(movement.canMove);
        // The spinning preview is a private field of the HelpScreens on the second help screen's
        // parent.
        Transform preview = Town.Get<GameObject>(town.HelpScreen2.transform.parent.GetComponent<HelpScreens>(), "objectToFind").transform;
        Quaternion turned = preview.rotation;
        Game.Play("wait");
        // A changed rotation one frame on is how the test sees the preview spinning.
        Assert.NotEqual(turned, preview.rotation);
        // Thirty-nine more frames close help 2: the clock reads 10 and movement is back. The
        // preview compares false because destroyed objects convert to false.
        Assert.StartsWith("clock 10 | crosshair, cursor locked |", Game.Play("39 wait"));
        Assert.True(movement.canMove);
        Assert.False(preview);
    }

    [Fact]
    public void SetUp_HidesTheWantedLetterInOneSlotOfOneMailbox()
    {
        Town town = Game.Load();
        GameObject wanted = LevelManager.levelManager.mailToFind;
        // The four letter prefabs carry IDs 0 to 3 in list order, and only the wanted one has
        // rareItem set.
        Assert.Equal(Enumerable.Range(0, 4), Town.MailPrefabs.Select(mail => mail.GetComponent<Mail>().ID));
        Assert.Equal(new[] { wanted }, Town.MailPrefabs.Where(mail => mail.GetComponent<Mail>().rareItem));
        // With the scene's own counts each box gets 2 or 3 slots, and across all boxes the wanted
        // prefab fills exactly one.
        Assert.All(town.Mailboxes, box => Assert.InRange(box.mail.Length, 2, 3));
        Assert.Single(town.Mailboxes.SelectMany(box => box.mail), mail => mail == wanted);
        Assert.All(town.Mailboxes, box => Assert.True(Town.Get<Image>(box, "worldSpaceMarker").enabled));
        // The lost-item panel holds a single child, a copy of the wanted prefab, with gravity off.
        Transform shown = town.LostItemUI.transform.Cast<Transform>().Single();
        Assert.Equal(wanted.name + "(Clone)", shown.name);
        Assert.False(shown.GetComponent<Rigidbody>().useGravity);
    }

    [Fact]
    public void SetUp_OtherLettersMovePastTheWantedTypeWrappingAtTheEnd()
    {
        var wantedIndexes = new HashSet<int>();
        // Which prefab is wanted is a random roll, so the town is reloaded, up to 40 times, until
        // each of the two prefabs has been the wanted one.
        for (int tries = 0; tries < 40 && wantedIndexes.Count < 2; tries++)
        {
            Town town = Game.Load(t =>
            {
                // Offering only the first two prefabs means every slot is either the wanted one or
                // the other. Ten or eleven slots per box make the count check below meaningful.
                UnityEngine.Object.FindObjectsOfType<MailManager>()[0].typesOfMail = Town.MailPrefabs.Take(2).ToArray();
                foreach (Mailbox box in t.Mailboxes)
                {
                    Town.Set(box, "minNumMail", 10);
                    Town.Set(box, "maxNumMail", 11);
                }
            });
            GameObject wanted = LevelManager.levelManager.mailToFind;
            GameObject other = Town.MailPrefabs.Take(2).Single(mail => mail != wanted);
            List<GameObject> slots = town.Mailboxes.SelectMany(box => box.mail).ToList();
            Assert.Single(slots, mail => mail == wanted);
            // Every slot but the wanted one holds the other prefab. With wanted ID 0 the next type
            // is 1; with wanted ID 1, the last, the step wraps back to 0.
            Assert.Equal(slots.Count - 1, slots.Count(mail => mail == other));
            wantedIndexes.Add(wanted.GetComponent<Mail>().ID);
        }
        Assert.Equal(2, wantedIndexes.Count);
    }

    [Fact]
    public void Town_PutsAHouseAndADogHouseOnEachPlotByTheHouseTypesRules()
    {
        foreach (GameObject prefab in Town.HousePrefabs)
        {
            HouseManager houses = null;
            Town town = Game.Load(t =>
            {
                houses = t.Plots[0].transform.parent.GetComponent<HouseManager>();
                // One prefab per run gives every plot that house type. Equal minimum and maximum
                // scales of 3 fix the scale checked as localScale.x.
                Town.Set(houses, "HousePrefabs", new[] { prefab });
                Town.Set(houses, "MinimumScale", 3f);
                Town.Set(houses, "MaximumScale", 3f);
                foreach (DogHouseGenerator plot in t.Plots)
                {
                    // A spawn chance of 1 puts a dog house on every plot. Plots are lifted one
                    // unit, so the heights expected below include that lift.
                    Town.Set(plot, "SpawnChance", 1f);
                    plot.transform.localPosition += new Vector3(0, 1, 0);
                }
            });
            foreach (DogHouseGenerator plot in town.Plots)
            {
                // The dog house is each plot's first child and the house its last.
                Transform dogHouse = plot.transform.Cast<Transform>().First(), house = plot.transform.Cast<Transform>().Last();
                Assert.Equal("DogHouse(Clone)", dogHouse.name);
                Assert.Contains(dogHouse.GetComponent<MeshRenderer>().material.mainTexture, Town.Get<Texture[]>(plot, "DogHouseTextures"));
                Assert.Equal(0.4391f, dogHouse.localScale.y);
                Assert.Equal(prefab.name + "(Clone)", house.name);
                Assert.Contains(house.GetComponent<MeshRenderer>().material.mainTexture, Town.Get<Texture[]>(houses, prefab.name + "Materials"));
                // World height to three places: 1.66 for HouseTwo, 0.6 for HouseThree, 1 for any
                // other type.
                Assert.Equal(prefab.name == "HouseTwo" ? 1.66f : prefab.name == "HouseThree" ? 0.6f : 1f, house.position.y, 3);
                Assert.Equal(3f, house.localScale.x);
            }
        }
    }

    [Fact]
    public void Walk_MovesAlongTheFacingAndTurnsTheViewOnlyOnceMovementIsOn()
    {
        Town town = Game.Load();
        Transform player = town.Player.transform, camera = Camera.main.transform;
        // Before Start, movement is off: four frames of W and a mouse move leave the player at (0,
        // 1, 0) and the camera facing +z.
        Game.Play("4 w mouse 5 0");
        Near(new Vector3(0, 1, 0), player.position);
        Near(Vector3.forward, camera.forward);
        Game.Begin();
        // Game.AimAt treats each mouse-x unit as 4.5 degrees of yaw, so 20 turns the view 90
        // degrees to face +x. Four walking frames of 0.625 then reach x = 2.5, with the camera 0.6
        // above the player.
        Game.Play("mouse 20 0");
        Game.Play("4 w");
        Near(new Vector3(2.5f, 1, 0), player.position);
        Near(new Vector3(2.5f, 1.6f, 0), camera.position);
        // Each mouse-y unit is 2 degrees of pitch, so -100 asks for 200 degrees downward. Straight
        // down, (0, -1, 0), shows the pitch held at 90; an unheld 200 degrees would point up and
        // backward.
        Game.Play("mouse 0 -100");
        Near(new Vector3(0, -1, 0), camera.forward);
    }

    [Fact]
    public void Walk_SprintLastsWhileStaminaDoesThenItRefillsAndTheBarHides()
    {
        Town town = Game.Load();
        Game.Begin();
        Assert.False(town.StaminaBar.enabled);
        // Sprinting moves 1 a frame, and 8 frames spend 0.3 stamina, which is 0.0375 a frame.
        Game.Play("8 w shift");
        Assert.Equal(8f, town.Player.transform.position.z, 3);
        Assert.Equal(0.7f, town.StaminaBar.fillAmount, 3);
        Game.Play("19 w shift");
        Game.Play("w shift");
        // At 0.0375 a frame, the bar runs out during the 27th sprinting frame. The 28th moves at
        // walking pace: 27 + 0.625 = 27.625.
        Assert.Equal(27.625f, town.Player.transform.position.z, 3);
        // Eighty frames after the sprint the bar still shows while it refills. One more frame and
        // it hides.
        Game.Play("80 wait");
        Assert.True(town.StaminaBar.enabled);
        Game.Play("wait");
        Assert.False(town.StaminaBar.enabled);
    }

    [Fact]
    public void Mailbox_ThrowsItsLettersFannedOutUntilEmpty()
    {
        Town town = Game.Load(t =>
        {
            // Minimum 3 and maximum 4 give exactly three letters, as the upper bound is left out;
            // Game.OneLetterEach's 1 and 2 give one the same way.
            Town.Set(t.Mailboxes[0], "minNumMail", 3);
            Town.Set(t.Mailboxes[0], "maxNumMail", 4);
        });
        Mailbox box = town.Mailboxes[0];
        Game.Begin();
        Game.WalkTo(box);
        Assert.True(box.mailboxUI.activeSelf);
        // Three frames to the side leave the box's reach and hide its prompt; three back bring it
        // again.
        Game.Play("3 a");
        Assert.False(box.mailboxUI.activeSelf);
        Game.Play("3 d");
        for (int i = 0; i < 3; i++)
        {
            Game.Play("e");
            // Forward is -x and right is +z; the fan is (index - 1) * 2 over the letter's mass of 0.5.
            Assert.Equal((i - 1) * 4f, Game.Letters().Last().GetComponent<Rigidbody>().velocity.z, 3);
        }
        // After the third throw the box is empty: its prompt and marker are off, and a fourth E
        // throws nothing.
        Assert.True(box.empty);
        Assert.False(box.mailboxUI.activeSelf);
        Assert.False(Town.Get<Image>(box, "worldSpaceMarker").enabled);
        Game.Play("e");
        Assert.Equal(3, Game.Letters().Length);
    }

    [Fact]
    public void Mailbox_OnlyTheCarInItsZoneBlocksIt()
    {
        Town town = Game.Load();
        Mailbox box = town.Mailboxes[0];
        Game.Begin();
        Game.WalkTo(box);
        // The player standing in the box's zone does not clear canSpawn; only the car blocks it.
        Game.Play("8 a");
        Assert.True(box.canSpawn);
        Game.Play("8 d");
        Assert.True(box.mailboxUI.activeSelf);
        // Once the car moves at speed 8, after 18 frames it is inside the box's zone. The prompt
        // hides and E throws nothing; 10 frames later the car has passed and a letter comes out.
        Town.Set(town.Car.GetComponent<MoveTo>(), "MoveSpeed", 8f);
        Game.Play("18 wait");
        Assert.False(box.mailboxUI.activeSelf);
        Game.Play("e");
        Assert.Empty(Game.Letters());
        Game.Play("10 wait");
        Assert.True(box.mailboxUI.activeSelf);
        Game.Play("e");
        Assert.Single(Game.Letters());
    }

    [Fact]
    public void Letter_PickedUpTurnsIntoItsGiftSpinsAndIsPutDown()
    {
        Town town = Game.Load(t => Town.Set(t.Mailboxes[0], "minNumMail", 2));
        Game.Begin();
        Mail letter = Game.PickUpFrom(town.Mailboxes[0]);
        var hands = town.Player.GetComponent<CharacterInteractions>();
        var movement = town.Player.GetComponent<MovementController>();
        // While a letter is held it floats with gravity off, movement stops, the cursor is free
        // and the box prompt hides.
        Assert.Same(letter.gameObject, Town.Get<GameObject>(hands, "clickedMail"));
        Assert.False(letter.GetComponent<Rigidbody>().useGravity);
        Assert.False(movement.canMove);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(town.Mailboxes[0].mailboxUI.activeSelf);
        // E on a held letter hides it with a poof sound and particles, and puts its gift copy in
        // hand.
        Assert.Contains("sound poof", Game.Play("e"));
        Assert.False(letter.gameObject.activeSelf);
        Assert.True(ParticleManager.particleManager.PoofParticle.GetComponent<ParticleSystem>().isPlaying);
        GameObject gift = Town.Get<GameObject>(hands, "clickedGift");
        Assert.Equal(letter.gift.name + "(Clone)", gift.name);
        // Pressing the button to spin the gift picks up no letter that lies under the crosshair.
        GameObject other = UnityEngine.Object.Instantiate(Town.MailPrefabs[0]);
        other.transform.position = Town.Get<Vector3>(hands, "clickedMailOriginalPos");
        // Dragging with the button held spins the gift about y and leaves the held letter
        // unchanged.
        Game.Play("hold mouse 3 0");
        Assert.Same(letter.gameObject, Town.Get<GameObject>(hands, "clickedMail"));
        Assert.NotEqual(0f, gift.GetComponent<Rigidbody>().angularVelocity.y);
        // The second E destroys the gift and puts the letter back three units ahead of the player.
        // Only x and z are compared because gravity is back on and the letter may be falling.
        Game.Play("e");
        Assert.False(gift);
        Transform player = town.Player.transform;
        Vector3 ahead = player.position + player.forward * 3;
        Assert.Equal(ahead.x, letter.transform.position.x, 3);
        Assert.Equal(ahead.z, letter.transform.position.z, 3);
        Assert.True(letter.GetComponent<Rigidbody>().useGravity);
        Assert.True(movement.canMove);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(town.Mailboxes[0].mailboxUI.activeSelf);
    }

    [Fact]
    public void Win_PickingUpTheWantedLetterShowsTheWinPictureAndStopsTheClock()
    {
        // With one letter per box, the box whose first slot is wanted holds only that letter, so
        // PickUpFrom's last landed letter is the wanted one.
        Town town = Game.Load(Game.OneLetterEach);
        Game.Begin();
        GameObject wanted = LevelManager.levelManager.mailToFind;
        Game.PickUpFrom(town.Mailboxes.Single(box => box.mail[0] == wanted));
        Assert.Contains("end: win", Game.Play("wait"));
        Assert.False(town.Crosshair.enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Sixteen frames after the win the clock text is unchanged, so the clock has stopped.
        string clock = town.Clock.text;
        Game.Play("16 wait");
        Assert.Equal(clock, town.Clock.text);
    }

    [Fact]
    public void Watched_UntilTheFullSeenMeterLoses()
    {
        Town town = Game.Load(Game.Watched);
        // Forty frames in view switch to the second track and fill the seen meter halfway.
        Assert.Contains("music 2", Game.Play("40 wait"));
        Assert.Equal(0.5f, town.WatcherBar.fillAmount, 3);
        Transform bar = town.WatcherBar.transform.parent;
        // The meter's bar faces the camera: its forward is the unit vector from the bar to the
        // camera.
        Near((Camera.main.transform.position - bar.position).normalized, bar.forward);
        Assert.Contains("end: game over", Game.Play("20 wait"));
    }

    [Fact]
    public void Watched_OnlyAheadAndOutOfSightTheMeterDrainsToHiddenAndTheMusicSwitchesBack()
    {
        Town town = Game.Load(Game.Watched);
        Game.Play("4 wait");
        Assert.True(town.SeenMeter.enabled);
        // The identity rotation faces +z, away from the player at the origin behind the neighbour.
        // Eight frames out of sight drain and hide the meter, and the first track returns.
        town.Neighbour.transform.rotation = Quaternion.identity;
        Game.Play("8 wait");
        Assert.False(town.SeenMeter.enabled);
        Assert.Contains("music 1", Game.Play("wait"));
    }

    [Fact]
    public void EndScreen_PlayAgainStartsAFreshGameAndExitResetsTheWantedLetter()
    {
        Town first = Game.Load(Game.Watched);
        // Sixty frames in view are enough for a loss, as in the test above, where 40 and then 20
        // frames end the game.
        Assert.Contains("end: game over", Game.Play("60 wait"));
        Assert.StartsWith("menu |", Game.Play("play again"));
        // Play again builds a new town, and the level manager points at that town's player rather
        // than the old one.
        Assert.NotSame(first, Town.Current);
        Assert.Same(Town.Current.Player, LevelManager.levelManager.player);
        // The prefabs are the same objects across loads, so exactly one rareItem flag after a
        // replay shows the old wanted letter was cleared.
        Assert.Single(Town.MailPrefabs, mail => mail.GetComponent<Mail>().rareItem);
        GameObject wanted = LevelManager.levelManager.mailToFind;
        Assert.Contains("end: game over", Game.Play("60 wait"));
        Game.Play("exit");
        Assert.False(Application.isPlaying);
        // Exit clears the flag on the wanted prefab too, so it does not carry into a later load.
        Assert.False(wanted.GetComponent<Mail>().rareItem);
    }

    [Fact]
    public void Traffic_TheCarLoopsItsRoundWithItsParticlesAndKnocksAwayWhatItHits()
    {
        Town town = Game.Load(t =>
        {
            Town.Set(t.Car.GetComponent<MoveTo>(), "MoveSpeed", 8f);
            // The player is placed where the car's round passes, so an impact happens within the
            // 200 frames.
            t.Player.transform.position = new Vector3(-4, 1, 20);
        });
        var order = new List<int> { Town.Get<int>(town.Car.GetComponent<MoveTo>(), "currentIndex") };
        Transform car = town.Car.transform;
        float knock = 0;
        for (int frame = 0; frame < 200; frame++)
        {
            // Only the first impact's push is kept, read from the player's z velocity on the frame
            // the impact sound plays.
            if (Game.Play("wait").Contains("sound impact") && knock == 0)
                knock = town.Player.GetComponent<Rigidbody>().velocity.z;
            int index = Town.Get<int>(town.Car.GetComponent<MoveTo>(), "currentIndex");
            if (order.Last() != index)
                order.Add(index);
        }
        // The round starts at point 1 and wraps from 3 to 0, so the car loops its four points.
        Assert.Equal(new[] { 1, 2, 3, 0, 1 }, order.Take(5));
        Assert.True(knock > 0);
        // The exhaust particle follows the car at a fixed height of 0.75, while the car particle
        // sits at the car's own position.
        Near(new Vector3(car.position.x, 0.75f, car.position.z), GameObject.FindObjectsOfType<ParticleFollow>()[0].Particle.transform.position);
        Near(car.position, ParticleManager.particleManager.CarParticle.transform.position);
    }

    [Fact]
    public void Traffic_TheNeighbourWalksItsPointsInOrderStoppingThreeSecondsAtEach()
    {
        Town town = Game.Load();
        var animator = town.Neighbour.GetComponent<Animator>();
        Transform neighbour = town.Neighbour.transform;
        // After 23 frames the neighbour stands at z 15 and starts walking on the next frame.
        Game.Play("23 wait");
        Assert.False(animator.GetBool("Walking"));
        Assert.Equal(15f, neighbour.position.z);
        Game.Play("wait");
        Assert.True(animator.GetBool("Walking"));
        Game.Play("60 wait");
        Assert.False(animator.GetBool("Walking"));
        // Arrival counts within half a unit of 25. Thirty-two frames later the neighbour walks
        // back down past 24.5.
        Assert.InRange(neighbour.position.z, 24.5f, 25f);
        Game.Play("32 wait");
        Assert.True(animator.GetBool("Walking"));
        Assert.True(neighbour.position.z < 24.5f);
    }

    [Fact]
    public void Glow_CyclesThroughTheSixColoursAndBackToMagenta()
    {
        Town town = Game.Load();
        Light light = UnityEngine.Object.FindObjectsOfType<ColorChange>()[0].pointLight;
        // Each step moves one channel by 0.5: +red, +green, -red, +blue, -green, +red, ending on
        // magenta. The material's colour, its emission and the light all match at each step.
        string[] colours = { Colour(0.5f, 0, 0), Colour(0.5f, 0.5f, 0), Colour(0, 0.5f, 0), Colour(0, 0.5f, 0.5f), Colour(0, 0, 0.5f), Colour(0.5f, 0, 0.5f) };
        for (int i = 0; i < colours.Length; i++)
        {
            // The first colour appears after 50 frames and each of the others after 51 more.
            Game.Play(i == 0 ? "50 wait" : "51 wait");
            Assert.Equal(colours[i], town.LampGlow.GetColor("_Color").ToString());
            Assert.Equal(colours[i], town.LampGlow.GetColor("_EmissionColor").ToString());
            Assert.Equal(colours[i], light.color.ToString());
        }
    }

    [Fact]
    public void Glow_ClampsEachChannelWhenTheSpeedDoesNotDivide255()
    {
        // At speed 100, whole steps overshoot 255, yet the colours still land on the same 0.5
        // values after 2 and then 3 more frames, because each channel is clamped.
        Town town = Game.Load(t => UnityEngine.Object.FindObjectsOfType<ColorChange>()[0].speed = 100);
        Game.Play("2 wait");
        Assert.Equal(Colour(0.5f, 0, 0), town.LampGlow.GetColor("_Color").ToString());
        Game.Play("3 wait");
        Assert.Equal(Colour(0.5f, 0.5f, 0), town.LampGlow.GetColor("_Color").ToString());
    }

    [Fact]
    public void Sound_BothTracksStartWithTheSecondMutedAndTheFootstepPlaysWhenCalled()
    {
        Game.Load();
        AudioManager sound = AudioManager.audioManager;
        Assert.True(sound.Music1.isPlaying && sound.Music2.isPlaying);
        Assert.True(sound.mixer.GetFloat("Music2Vol", out float second));
        // Minus 80 is the bottom of the mixer's volume range, so the second track plays unheard.
        Assert.Equal(-80f, second);
        sound.PlayFootstep();
        // Program.Show returns the current output without playing a line, and sounds played appear
        // there as "sound" entries.
        Assert.Contains("sound footstep", Program.Show());
    }
}
