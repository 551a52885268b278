/*
 * Shows a question row with its level, question text, correct answer and given answer.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AldeTra {
public class QuestionListItem : ListItem {

    public Text level,number,question, correct, answer;

    public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		QuestionData vo = data as QuestionData;
        level.text = vo.level.ToString();
		question.text = vo.question;
        correct.text = vo.correct;
        answer.text = vo.answer;
	}

    /// <summary>
    /// SetData does not set the row number; callers set it here.
    /// </summary>
    public void SetID(int id){
        number.text = id.ToString();
    }
}
}
