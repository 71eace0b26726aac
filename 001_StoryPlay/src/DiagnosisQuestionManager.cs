/*
 * Singleton that holds the diagnosis questions and the per-character results parsed from the API's
 * JSON. loadQuestions queues the request and zeroes questionNum. SetDiagnosisData then fills the
 * questions and the results dictionary and clears the skipped flag. Each question has three
 * answers, and each answer points to a main and a sub character id, with 0 used as "none" by the
 * scoring code. The UI writes the chosen answer index into selected.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class DiagnosisQuestionManager
{
    public class Question
    {
        public string text;
        public string[] answers;
        public int[] answer_charID_main;
        public int[] answer_charID_sub;
        /// <summary>
        /// Answer index 0 to 2, written by DiagnosisTopController.onAnswer. It stays 0 if the
        /// question was never answered.
        /// </summary>
        public int selected;

        public Question(JsonData data)
        {
            this.text = data["question"].ToString();
            this.answers = new string[] { data["answer01"].ToString(), data["answer02"].ToString(), data["answer03"].ToString() };
            // Ids are parsed from their string form, so a non-numeric value throws
            // FormatException.
            this.answer_charID_main = new int[] { int.Parse(data["answer01_m_chara_id01"].ToString()), int.Parse(data["answer02_m_chara_id01"].ToString()), int.Parse(data["answer03_m_chara_id01"].ToString()) };
            this.answer_charID_sub = new int[] { int.Parse(data["answer01_m_chara_id02"].ToString()), int.Parse(data["answer02_m_chara_id02"].ToString()), int.Parse(data["answer03_m_chara_id02"].ToString()) };
        }
    }

    public class Result
    {
        public string title;
        public string detail;
        public int charID;

        public Result(JsonData data)
        {
            this.title = data["diagnosis_title"].ToString();
            this.detail = data["diagnosis_details"].ToString();
            this.charID = int.Parse(data["m_chara_id"].ToString());
        }
    }

    public DiagnosisQuestionManager.Question[] questions;
    public Dictionary<int, DiagnosisQuestionManager.Result> results;
    public int questionNum;
    public bool diagnosisSkipped;
    private static DiagnosisQuestionManager instance = new DiagnosisQuestionManager();

    public static DiagnosisQuestionManager I
    {
        get
        {
            return instance;
        }
    }

    public void loadQuestions(ApiRequest request)
    {
        request.AddPreRequest("/story/load/get_diagnosis_questions", null);
        // Zeroing this makes prepareUI's assertion fail until SetDiagnosisData has run.
        this.questionNum = 0;
    }

    public void SetDiagnosisData(JsonData data)
    {
        // A null payload or a nonzero "result" code aborts with an exception before any state
        // changes.
        if ((data == null) || (((int)data["result"]) != 0))
        {
            throw new Exception("DiagnosisQuestionManager.SetDiagnosisData failed.");
        }
        int index = 0;
        // There are five fixed slots, so a sixth entry throws IndexOutOfRangeException.
        // questionNum records how many slots were actually filled.
        this.questions = new DiagnosisQuestionManager.Question[5];
        foreach (JsonData data2 in data["diagnosises"])
        {
            this.questions[index++] = new DiagnosisQuestionManager.Question(data2);
        }
        this.questionNum = index;
        this.results = new Dictionary<int, DiagnosisQuestionManager.Result>();
        foreach (JsonData data3 in data["diagnosises_result"])
        {
            DiagnosisQuestionManager.Result result = new DiagnosisQuestionManager.Result(data3);
            // A duplicate character id overwrites the earlier result.
            this.results[result.charID] = result;
        }
        this.diagnosisSkipped = false;
    }
}
