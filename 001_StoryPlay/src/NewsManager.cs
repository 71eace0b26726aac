/*
 * Joins every news text from a response's data array into one string, read through GetNews.
 */
using LitJson;
using System;
using UnityEngine;

public sealed class NewsManager
{
	private static NewsManager instance = new NewsManager();

	public static NewsManager GetInstance()
	{
		return NewsManager.instance;
	}

	public static NewsManager I
	{
		get
		{
			return NewsManager.instance;
		}
	}
	public string GetNews
	{
		get
		{
			return this.news;
		}
	}
	private string news;

	public void SetNews(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("user request is failed.");
		}
		JsonData newsList = data["data"];
		// Each item adds its text and a space, so A and B give "A B ". An empty array gives an
		// empty string, and a non-array keeps the old news.
		if (newsList.IsArray)
		{
			this.news = string.Empty;
			int count = newsList.Count;
			for (int i = 0; i < count; i++)
			{
				this.news = this.news + newsList[i]["news"].ToString() + " ";
			}
		}
	}
}
