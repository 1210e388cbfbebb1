/*
 * Shows two logo fades at startup while loading the menu scenes behind them, then signals other
 * code through a static flag and event. Awake either finishes at once when m_SkipVideos is set,
 * loading scPreMainMenu synchronously, or starts LogoShower. LogoShower asks the asset bundle
 * manager to load all bundles; their callback starts SceneLoader, which begins an additive load of
 * scPreMainMenu and a single-mode load of scMainMenu held back from activation. After the fades
 * LogoShower lets the main menu activate, waits until both loads are done, then calls
 * AllVideosFinished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class IntroVideoController : MonoBehaviour
{
	public float m_TimeBeforePlayingBlowfish = 0.1f;
	public float m_TimeBeforePlayingFirst = 0.1f;

	public GameObject m_VideoParent;
	public GameObject m_VideoGameObject;

	public AudioSource m_VideoAudioSource;

	public AudioClip m_SecondAudio;
	public GameObject m_SecondLogo;

	public AudioClip m_FirstAudio;
	public GameObject m_FirstLogo;
	[SerializeField] private GameObject m_LoadingSpinnerParent;


	/// <summary>
	/// Starts true, so callbacks registered before any controller's Awake run at once; Awake sets
	/// it false until the sequence ends.
	/// </summary>
	private static bool m_AllVideosFinishedPlaying = true;
	public static bool AllVideosFinishedPlaying { get { return m_AllVideosFinishedPlaying; } }

	private static event System.Action OnAllVideosFinishedPlaying;

	public enum CurrentVideo
	{
		Starting = 0,

		WaitingForFirst,
		First,

		WaitingForSecond,
		Second,

        Finished
	}

	public CurrentVideo m_VideoState;

	//Skipping videos
	public bool m_SkipVideos = true;

	/// <summary>
	/// Shared by SceneLoader and AllVideosFinished so scPreMainMenu is requested at most once.
	/// </summary>
	private bool m_HasStartedLoadingPMM;
	private bool m_HasStartedLoadingMainMenu;
	private AsyncOperation m_PMMSceneLoadAsync;
	private AsyncOperation m_MMSceneLoadAsync;

	private static void OnAllVideosFinishedPlayingEvent()
	{
		// Setting the flag first makes a callback registered during the invocation run immediately
		// instead of joining an event about to be cleared; clearing afterwards means each
		// subscriber runs once.
		m_AllVideosFinishedPlaying = true;
		if(OnAllVideosFinishedPlaying != null)
		{
			OnAllVideosFinishedPlaying();
			OnAllVideosFinishedPlaying = null;
		}
	}

	/// <summary>
	/// If all videos have already been played, it runs the callback instantly, otherwise it waits until they have finished playing.
	/// </summary>
	/// <param name="a_Callback">Callback.</param>
	public static void FireOnAllVideosFinishedPlayingOrNow(System.Action a_Callback)
	{
		if(a_Callback != null)
		{
			if(m_AllVideosFinishedPlaying)
			{
				a_Callback();
			}
			else
			{
				OnAllVideosFinishedPlaying += a_Callback;
			}
		}
	}

	void Awake()
	{
		// The single-mode load of scMainMenu would otherwise destroy this object and stop its
		// coroutines before the finished event fires.
		DontDestroyOnLoad(gameObject);

		m_AllVideosFinishedPlaying = false;

		m_VideoState = CurrentVideo.Starting;

		if (m_SkipVideos)
		{
			AllVideosFinished();
		}
		else
		{
			StartCoroutine(LogoShower());
		}
        
	}

	private void DownloadAssetBundlesForMainMenu()
	{
		Debug.LogError("Download asset bundles for main menu now...");

		MonoBehaviourSingletonPersistent<jalvibexAssetBundleManager>.Instance.LoadAllAssetBundles(MainMenuAssetBundlesLoaded);
	}

	private void MainMenuAssetBundlesLoaded(bool a_Success)
	{
		Debug.LogError("Asset bundles loaded for Main Menu!");

		StartCoroutine(SceneLoader());
	}

	private IEnumerator SceneLoader()
	{
		yield return new WaitForSeconds(0.05f);

		if(!m_HasStartedLoadingPMM)
		{
			m_HasStartedLoadingPMM = true;
			m_PMMSceneLoadAsync = SceneManager.LoadSceneAsync("scPreMainMenu", LoadSceneMode.Additive);
		}

		if(!m_HasStartedLoadingMainMenu)
		{
			m_HasStartedLoadingMainMenu = true;
			m_MMSceneLoadAsync = SceneManager.LoadSceneAsync("scMainMenu");
			// With activation off, the main menu load stays unfinished and cannot replace the
			// current scenes until LogoShower allows it after the logos.
			m_MMSceneLoadAsync.allowSceneActivation = false;
		}

		if(m_PMMSceneLoadAsync != null)
		{
			yield return m_PMMSceneLoadAsync;
		}

		if(m_MMSceneLoadAsync != null)
		{
			yield return m_MMSceneLoadAsync;
		}
	}

	private IEnumerator LogoShower()
	{
        m_LoadingSpinnerParent.SetActive(false);
        
        DownloadAssetBundlesForMainMenu();
        yield return new WaitForSeconds(0.1f);

        iTween.FadeTo(m_FirstLogo, 0.5f, 0.5f);
        yield return new WaitForSeconds(1.75f);
        iTween.FadeTo(m_FirstLogo, 0.0f, 1f);
        yield return new WaitForSeconds(1.2f);
        iTween.FadeTo(m_SecondLogo, 0.5f, 0.5f);

        yield return new WaitForSeconds(1.75f);

        iTween.FadeTo(m_SecondLogo, 0.0f, 1f);

        yield return new WaitForSeconds(1f);
        m_LoadingSpinnerParent.SetActive(true);

        yield return null;

        bool _AllowedSceneActivation = false;
		if(m_MMSceneLoadAsync != null)
		{
			_AllowedSceneActivation = true;
			m_MMSceneLoadAsync.allowSceneActivation = true;
		}

        float _LoadingTimeWaited = 0f;
        bool _HasEnabledSpinner = false;

        // The load operations exist only after the asset bundle callback and a short delay, so
        // they may still be null here; the loop waits until both exist and report done.
        while (m_PMMSceneLoadAsync == null || !m_PMMSceneLoadAsync.isDone || 
			m_MMSceneLoadAsync == null || !m_MMSceneLoadAsync.isDone)
        {
			// Activation is allowed as soon as the main menu operation appears, if it did not
			// exist when the logos ended.
			if(!_AllowedSceneActivation && m_MMSceneLoadAsync != null)
			{
				_AllowedSceneActivation = true;
				m_MMSceneLoadAsync.allowSceneActivation = true;
			}

            _LoadingTimeWaited += Time.deltaTime;

            if (!_HasEnabledSpinner && _LoadingTimeWaited > 0.5f)
            {
                _HasEnabledSpinner = true;
                m_LoadingSpinnerParent.SetActive(true);
            }
            yield return null;
        }

		yield return null;

		AllVideosFinished();
	}

	private void AllVideosFinished()
	{
		if(!m_HasStartedLoadingPMM)
		{
			m_HasStartedLoadingPMM = true;
			SceneManager.LoadScene("scPreMainMenu", LoadSceneMode.Additive);
		}

		m_VideoState = CurrentVideo.Finished;

		// The finished event fires right away; the video parent and spinner are hidden 0.1 s
		// later, while this persistent object stays alive.
		StartCoroutine(DisableMyselfDelayed(0.1f));

		OnAllVideosFinishedPlayingEvent();
	}

	private IEnumerator DisableMyselfDelayed(float a_Delay)
	{
		yield return new WaitForSeconds(a_Delay);
		m_VideoParent.SetActive(false);

		m_LoadingSpinnerParent.SetActive(false);
	}
}
