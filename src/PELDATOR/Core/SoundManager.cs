/*
 * Plays all game audio through three sources, one each for voice lines, sound effects and music,
 * reached through the static instance. Sound effects and themes replace whatever their source is
 * playing, while a voice line requested during another one is delayed by a coroutine. Realm
 * transitions stop the music, play a transition effect and start the new realm's theme once that
 * effect's length has elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELDATOR.Core
{
    public class SoundManager : MonoBehaviour
    {
        [Header("Voice Clips")]

        [Space]
        [SerializeField] AudioClip gameObjective;
        [SerializeField] AudioClip buildingOverConstruction;
        [SerializeField] AudioClip buildingConstructed;
        [SerializeField] AudioClip buildingUnderConstruction;
        [SerializeField] AudioClip notEnoughRock;
        [SerializeField] AudioClip rockDepleted;
        [SerializeField] AudioClip energyDepleted;
        [SerializeField] AudioClip energyRestablished;
        [SerializeField] AudioClip notEnoughEnergy;
        [SerializeField] AudioClip twoDaysLeft;
        [SerializeField] AudioClip treeDaysLeft;
        [SerializeField] AudioClip lastDay;
        [SerializeField] AudioClip insuficientSouls;
        [SerializeField] AudioClip soulsDepleted;
        [SerializeField] AudioClip soulObjectiveDone;
        [SerializeField] AudioClip tryAgain;
        [SerializeField] AudioClip victory;

        [Space]
        [Header("Sfx Clips")]
        [SerializeField] AudioClip heavenBuilding;
        [SerializeField] AudioClip hellBuilding;
        [SerializeField] AudioClip buttonClick;
        [SerializeField] AudioClip[] bells;
        [SerializeField] AudioClip inGamePause;
        [SerializeField] AudioClip popUp;
        [SerializeField] AudioClip victorySound;
        [SerializeField] AudioClip defeatSound;
        [SerializeField] AudioClip transition;
        [SerializeField] AudioClip mouseOver;

        [Space]
        [Header("Theme Clips")]
        [SerializeField] AudioClip menuTheme;
        [SerializeField] AudioClip heavenTheme;
        [SerializeField] AudioClip hellTheme;
        [SerializeField] AudioClip creditsTheme;
        [SerializeField] AudioClip balanceTheme;

        /// <summary>
        /// Set by the first SoundManager's Start, so it is unset until that Start has run; a later
        /// copy removes only its own component through Destroy(this), leaving its GameObject in
        /// place.
        /// </summary>
        public static SoundManager instance;

        /// <summary>
        /// Separate sources let a voice line, an effect and the theme sound at the same time; each
        /// method picks its source by clip category.
        /// </summary>
        [SerializeField] AudioSource voiceAudioSource;
        [SerializeField] AudioSource sfxAudioSource;
        [SerializeField] AudioSource themeAudioSource;

        void Start()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        #region Voice
        public void PlayGameObjective()
        {
            ReproduceVoice(gameObjective);
        }
        public void PlayMouseOver()
        {
            ReproduceSfx(mouseOver);
        }

        public void PlayBuildingOverConstruction()
        {
            ReproduceVoice(buildingOverConstruction);
        }
        public void PlayBuildingConstructed()
        {
            ReproduceVoice(buildingConstructed);
        }
        public void PlayBuildingUnderConstruction()
        {
            ReproduceVoice(buildingUnderConstruction);
        }
        public void PlayNotEnoughRock()
        {
            ReproduceVoice(notEnoughRock);
        }
        public void PlayRockDepleted()
        {
            ReproduceVoice(rockDepleted);
        }
        public void PlayEnergyDepleted()
        {
            ReproduceVoice(energyDepleted);
        }
        public void PlayEnergyRestablished()
        {
            ReproduceVoice(energyRestablished);
        }
        public void PlayNotEnoughEnergy()
        {
            ReproduceVoice(notEnoughEnergy);
        }
        public void PlayTwoDaysLeft()
        {
            ReproduceVoice(twoDaysLeft);
        }
        public void PlayTreeDaysLeft()
        {
            ReproduceVoice(treeDaysLeft);
        }
        public void PlayLastDay()
        {
            ReproduceVoice(lastDay);
        }
        public void PlayInsuficientSouls()
        {
            ReproduceVoice(insuficientSouls);
        }
        public void PlaySoulsDepleted()
        {
            ReproduceVoice(soulsDepleted);
        }
        public void PlaySoulObjectiveDone()
        {
            ReproduceVoice(soulObjectiveDone);
        }
        public void PlayTryAgain()
        {
            ReproduceVoice(tryAgain);
        }
        public void PlayVictoryVoice()
        {
            ReproduceVoice(victory);
        }
        #endregion


        #region Themes
        public void PlayMenuTheme()
        {
            ReproduceTheme(menuTheme);
        }
        public void PlayHeavenTheme()
        {
            ReproduceTheme(heavenTheme);
        }
        public void PlayHellTheme()
        {
            ReproduceTheme(hellTheme);
        }
        /// <summary>
        /// Music is silent while the transition plays on the effects source, and the hell theme
        /// starts after a wait equal to the transition clip's length. Another effect played
        /// meanwhile replaces the transition sound but does not shorten this wait.
        /// </summary>
        public void TransistFromHeavenToHell()
        {
            sfxAudioSource.clip = transition;

            themeAudioSource.Stop();
            sfxAudioSource.Play();
           
            StartCoroutine(StartNewMainTheme(sfxAudioSource.clip.length, hellTheme));
        }

        /// <summary>
        /// Waits the given seconds, which run on scaled time, then loads and starts the theme.
        /// </summary>
        private IEnumerator StartNewMainTheme(float clipLength, AudioClip theme)
        {
            yield return new WaitForSeconds(clipLength);
            themeAudioSource.clip = theme;
            themeAudioSource.Play();
        }

        /// <summary>
        /// Mirror of TransistFromHeavenToHell, ending on the heaven theme.
        /// </summary>
        public void TransistFromHellToHeaven()
        {
            sfxAudioSource.clip = transition;

            themeAudioSource.Stop();
            sfxAudioSource.Play();

            StartCoroutine(StartNewMainTheme(sfxAudioSource.clip.length, heavenTheme));

        }

        public void HeavenBuildingConstructed()
        {
            ReproduceSfx(heavenBuilding);
        }

        public void HellBuildingConstructed()
        {
            ReproduceSfx(hellBuilding);
        }

        public void ButtonClicked()
        {
            ReproduceSfx(buttonClick);
        }

        public void ShowPopUp()
        {
            ReproduceSfx(popUp);
        }
        public void PlayVictorySfx()
        {
            ReproduceSfx(victorySound);
        }

        /// <summary>
        /// Used at round end; starts the balance theme in place of the realm theme.
        /// </summary>
        public void PlayBalanceTeheme()
        {
            ReproduceTheme(balanceTheme);
        }
        public void InGamePause()
        {
            ReproduceSfx(inGamePause);
        }

        public void PlayDefeatSfx()
        {
            ReproduceSfx(defeatSound);
        }
        /// <summary>
        /// Day 1 plays bells[0], so the array needs an entry for each day this is called with;
        /// BuilderManager calls it only for days up to totalDays.
        /// </summary>
        public void PlayBells(int day)
        {
            ReproduceSfx(bells[day - 1]);
        }

        public void PlayCreditsTheme()
        {
            ReproduceTheme(creditsTheme);
        }
        public void StopCurrentSFX()
        {
            sfxAudioSource.Stop();
        }
        public void StopCurrentVoiceClip()
        {
            voiceAudioSource.Stop();
        }
        /// <summary>
        /// If no voice is playing the clip starts at once; otherwise a coroutine starts it after
        /// the full length of the clip currently loaded, counted from this call rather than from
        /// that clip's current position, so the wait can outlast what remains of it.
        /// </summary>
        private void ReproduceVoice(AudioClip audioClip)
        {
            if (!voiceAudioSource.isPlaying)
            {
                voiceAudioSource.clip = audioClip;
                voiceAudioSource.Play();
            }
            else
            {
                StartCoroutine(ContinueWithNextClip(voiceAudioSource.clip.length, audioClip));
            }
        }

        /// <summary>
        /// Plays the queued clip without checking again whether the voice source is busy, so it
        /// replaces whatever is playing at that moment.
        /// </summary>
        IEnumerator ContinueWithNextClip(float clipLength, AudioClip audioClip)
        {
            yield return new WaitForSeconds(clipLength);
            voiceAudioSource.clip = audioClip;
            voiceAudioSource.Play();
        }

        /// <summary>
        /// One shared effects source, so each call cuts off the previous effect.
        /// </summary>
        private void ReproduceSfx(AudioClip audioClip)
        {
            sfxAudioSource.clip = audioClip;
            sfxAudioSource.Play();
        }

        /// <summary>
        /// Replaces the current theme immediately, with no transition clip.
        /// </summary>
        private void ReproduceTheme(AudioClip audioClip)
        {
            themeAudioSource.clip = audioClip;
            themeAudioSource.Play();
        }
        /// <summary>
        /// Resumes the paused theme after the given seconds.
        /// </summary>
        IEnumerator ContinueWithCurrentTheme(float clipLength)
        {
            yield return new WaitForSeconds(clipLength);
            themeAudioSource.UnPause();
        }

        #endregion
    }
}
