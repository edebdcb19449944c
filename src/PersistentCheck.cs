/*
 * When the first loaded scene is not the persistent scene, Awake asks GameManager to create one
 * with the configured game state, then runs this scene's start-up event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;

namespace CwtD
{
    public class PersistentCheck : MonoBehaviour
    {
        [SerializeField] private GameState _whatTheGameStateShouldBe;
        [SerializeField] private UnityEvent _executeIfOpenedInThisScene;
        private void Awake()
        {
            if (SceneManager.GetSceneAt(0) != SceneManager.GetSceneByName(Constants.PersistentSceneName))
            {
                Debug.Log("No pre-existing persistent scene was found, creating one...");
                GameManager.CreateNewPersistent(_whatTheGameStateShouldBe);
                _executeIfOpenedInThisScene.Invoke();   
            }
        }
    }
}
