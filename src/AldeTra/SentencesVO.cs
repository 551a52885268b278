/*
 * Serializable sets of localized lines for fail, post, bar, defense and goal, each with a getter
 * that returns one line's text picked at random.
 */
using System;
using UnityEngine;

namespace AldeTra {
[Serializable]
public class SentencesVO {
	public LocalizationLine[] fail;
	public LocalizationLine[] post;
	public LocalizationLine[] bar;
	public LocalizationLine[] defense;
	public LocalizationLine[] goal;

	public string GetRandomFail() {
		// Integer Random.Range excludes the max, giving indices 0 to Length-1; an empty array
		// yields 0 and the lookup throws.
		int rnd = UnityEngine.Random.Range(0, fail.Length);
		return fail[rnd].text;
	}

	public string GetRandomPost() {
		int rnd = UnityEngine.Random.Range(0, post.Length);
		return post[rnd].text;
	}

	public string GetRandomBar() {
		int rnd = UnityEngine.Random.Range(0, bar.Length);
		return bar[rnd].text;
	}

	public string GetRandomDefense() {
		int rnd = UnityEngine.Random.Range(0, defense.Length);
		return defense[rnd].text;
	}

	public string GetRandomGoal() {
		int rnd = UnityEngine.Random.Range(0, goal.Length);
		return goal[rnd].text;
	}
}
}
