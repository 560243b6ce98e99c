/*
 * NewsModel holds one news entry, and NewsData wraps a list of them that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;


public class NewsModel {
    public string id;
    public string version;
    public string text;
    public long date;
    public string parameters;
}

public class NewsData {
    public List<NewsModel> news = new List<NewsModel>();
}
