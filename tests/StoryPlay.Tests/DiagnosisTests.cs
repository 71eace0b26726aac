/*
 * Builds the diagnosis scene with a loading unit and waits until DiagnosisQuestionManager holds
 * the one question from the get_diagnosis_questions answer. It then checks that the second answer
 * and its main character ID come from the answer02 fields, and that the result is read at its
 * m_chara_id.
 */
using UnityEngine;
using Xunit;

// The diagnosis questions through the server stand-in.
[Collection("GameServer")]
public class DiagnosisTests
{
	readonly GameServerHost server;

	public DiagnosisTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void DiagnosisGetsItsQuestionsAndResults() {
		server.Respond("/user/character/get_all", "{\"status\":0,\"data\":[{\"result\":0,\"capture_target_list\":[],\"all_chara_list\":[]}]}");
		server.Respond("/story/load/get_diagnosis_questions", "{\"status\":0,\"data\":[{\"result\":0,\"diagnosises\":[{\"question\":\"tea or coffee?\",\"answer01\":\"tea\",\"answer02\":\"coffee\",\"answer03\":\"water\","
			+ "\"answer01_m_chara_id01\":3,\"answer02_m_chara_id01\":4,\"answer03_m_chara_id01\":5,\"answer01_m_chara_id02\":0,\"answer02_m_chara_id02\":0,\"answer03_m_chara_id02\":0}],"
			+ "\"diagnosises_result\":[{\"diagnosis_title\":\"calm\",\"diagnosis_details\":\"d\",\"m_chara_id\":3}]}]}");
		// Reset so the wait below cannot pass on a count left over from an earlier run.
		DiagnosisQuestionManager.I.questionNum = 0;
		string log;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			new GameObject("Scene").AddComponent<DiagnosisController>().unit = new GameObject("Unit").AddComponent<DiagnosisLoadingController>();
		}, () => DiagnosisQuestionManager.I.questionNum == 1, out log), log);
		DiagnosisQuestionManager.Question question = DiagnosisQuestionManager.I.questions[0];
		// Index 1 is the second answer, "coffee", whose answer02_m_chara_id01 is 4.
		Assert.Equal("tea or coffee? coffee 4", question.text + " " + question.answers[1] + " " + question.answer_charID_main[1]);
		// results is read at 3, the m_chara_id of the one result in the answer.
		Assert.Equal("calm", DiagnosisQuestionManager.I.results[3].title);
	}
}
