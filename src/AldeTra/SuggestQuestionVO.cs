/*
 * User-suggested quiz question with its answer, three options, level and language.
 */
namespace AldeTra
{
    public class SuggestQuestionVO
    {
        public string question;
        public string answer;
        public string opt1;
        public string opt2;
        public string opt3;
        public string level;
        public string lang;
    }
}
