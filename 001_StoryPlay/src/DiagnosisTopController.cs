/*
 * Runs the question screen. prepareUI finds the progress icons and labels by child path, shows the
 * intro, starts the title animation and copies question text from DiagnosisQuestionManager. Update
 * waits for the title animation to end, then plays the start-button animation and re-enables the
 * two buttons that Awake disabled. onStart begins at question 0. Each answer stores its index in
 * the manager and advances, and onDone fires after the last question or on skip.
 */
using UnityEngine;

public class DiagnosisTopController : MonoBehaviour {
	public delegate void DoneHandler();
	private enum SubTask {
		TitleAnimation,
		Idling
	}
	
	private struct Question {
		public string	text;
		public string[]	answers;
	}
	
	public GameObject			questionProgressBar;
	public GameObject			intro;
	public GameObject			questions;
	public GameObject			downloadProgressBar;
	public UnityEngine.Animation	titleAnimation;
	public UnityEngine.Animation	startButtonAnimation;
	public UIButton[]			buttons;
	
	/// <summary>
	/// Five slots, filled from the Question1 to Question5 children in prepareUI.
	/// </summary>
	private GameObject[]		questionIcon = new GameObject[5];
	private UILabel[]			buttonLabel = new UILabel[3];
	
	private UILabel				questionNumberLabel;
	private UILabel				questionLabel;
	
	private SubTask				subtask = SubTask.Idling;
	private int					currentQuestion;
	
	private Question[]			questionList;

	public event DoneHandler onDone;

	// Use this for initialization
	void Awake () {
		// Only the first two buttons are held off, until the title animation finishes.
		buttons[0].enabled = false;
		buttons[1].enabled = false;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		switch ( subtask ) {
		case SubTask.TitleAnimation:
			if( titleAnimation.isPlaying ) {
				return;
			}
			startButtonAnimation.Play();
			buttons[0].enabled = true;
			buttons[1].enabled = true;
			
			subtask = SubTask.Idling;
			break;
		}
	}

	#region UI control
	
	public void prepareUI() {
		// questionNum is nonzero only after SetDiagnosisData has parsed the questions.
		Utility.ASSERT_MESS( DiagnosisQuestionManager.I.questionNum > 0, "Load Questions API first!!" );

		questionIcon[0] = questionProgressBar.transform.Find("Question1").gameObject;
		questionIcon[1] = questionProgressBar.transform.Find("Question2").gameObject;
		questionIcon[2] = questionProgressBar.transform.Find("Question3").gameObject;
		questionIcon[3] = questionProgressBar.transform.Find("Question4").gameObject;
		questionIcon[4] = questionProgressBar.transform.Find("Question5").gameObject;
		
		questionNumberLabel = questions.transform.Find("Frame/QuestionNumberLabel").GetComponent< UILabel >();
		questionLabel = questions.transform.Find("Frame/QuestionLabel").GetComponent< UILabel >();
		
		buttonLabel[0] = questions.transform.Find("Answer1Button/Label").GetComponent< UILabel >();
		buttonLabel[1] = questions.transform.Find("Answer2Button/Label").GetComponent< UILabel >();
		buttonLabel[2] = questions.transform.Find("Answer3Button/Label").GetComponent< UILabel >();
		
		// Every icon starts hidden, and displayQuestion reveals one per question reached, so the
		// icons show progress.
		for ( int i = 0; i < 5; i++ ) {
			questionIcon[i].SetActive( false );
		}
		intro.SetActive( true );
		questions.SetActive( false );
		
		titleAnimation.Play();
		subtask = SubTask.TitleAnimation;
		
		prepareQuestions();
	}
	
	private void prepareQuestions() {
		// Only text and answers are copied; the chosen answers are written straight to the
		// manager.
		questionList = new Question[DiagnosisQuestionManager.I.questionNum];
		
		for( int i=0; i<DiagnosisQuestionManager.I.questionNum; i++ ) {
			Question question = new Question();
			question.text = DiagnosisQuestionManager.I.questions[i].text;
			question.answers = new string[3];
			question.answers[0] = DiagnosisQuestionManager.I.questions[i].answers[0];
			question.answers[1] = DiagnosisQuestionManager.I.questions[i].answers[1];
			question.answers[2] = DiagnosisQuestionManager.I.questions[i].answers[2];
			
			questionList[i] = question;
		}
	}

	private void displayQuestion() {
		Question question = questionList[ currentQuestion ];
		
		questionIcon[ currentQuestion ].SetActive( true );
		
		// currentQuestion 0 is displayed as question number 1.
		questionNumberLabel.text = "第" + ( currentQuestion + 1 ).ToString() + "問";
		questionIcon[ currentQuestion ].SetActive( true );

		// The NGUI color tag renders the question text in black.
		questionLabel.text = "[000000]" + question.text;
		buttonLabel[0].text = question.answers[0];
		buttonLabel[1].text = question.answers[1];
		buttonLabel[2].text = question.answers[2];
	}

	private void onAnswer( int select ) {
		DiagnosisQuestionManager.I.questions[ currentQuestion ].selected = select;
		
		currentQuestion++;
		// With five questions, the fifth answer makes currentQuestion 5, which raises onDone
		// instead of displaying another question.
		if( currentQuestion == DiagnosisQuestionManager.I.questionNum ) {
			DiagnosisQuestionManager.I.diagnosisSkipped = false;
			if( onDone != null ) {
				onDone();
			}
		} else {
			displayQuestion();
		}
	}

	#endregion
	
	#region UI Button pressed
	
	public void onStart() {
		intro.SetActive( false );
		questions.SetActive( true );
		
		currentQuestion = 0;
		
		displayQuestion();
	}
	
	public void onSkip() {
		// The skipped flag makes RandomizePercentage show "???" instead of numbers.
		DiagnosisQuestionManager.I.diagnosisSkipped = true;

		if( onDone != null ) {
			onDone();
		}
	}
	
	public void onAnswer1() {
		onAnswer(0);
	}
	
	public void onAnswer2() {
		onAnswer(1);
	}
	
	public void onAnswer3() {
		onAnswer(2);
	}
	
	#endregion
}
