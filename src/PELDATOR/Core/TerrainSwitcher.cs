/*
 * Plays the terrain's timeline for a realm change: each switch loads the matching PlayableAsset
 * into the terrain's PlayableDirector, enables the director and plays it. The director is fetched
 * in Start, so switches must come after that.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace PELDATOR.Core
{
    public class TerrainSwitcher : MonoBehaviour
    {
        [SerializeField] PlayableAsset heavenToHell;
        [SerializeField] PlayableAsset hellToHeaven;
        [SerializeField] GameObject terrain;
        
        PlayableDirector playableDirector;

        void Start()
        {
            playableDirector = terrain.GetComponent<PlayableDirector>();
        }

        

        public void SwitchToHeaven()
        {
            playableDirector.playableAsset = hellToHeaven;
            playableDirector.enabled = true;
            playableDirector.Play();
        }
        public void SwitchToHell()
        {
            playableDirector.playableAsset = heavenToHell;
            playableDirector.enabled = true;
            playableDirector.Play();
        }
    }
}
