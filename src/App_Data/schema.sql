-- The news CMS database (SQL Server): the tables and columns the admin pages use, with the seed rows.
create table YX_Channel (
    YX_ID int identity(1,1) primary key,
    YX_ChannelName nvarchar(50),
    YX_ChannelDir nvarchar(50)
);
create table YX_WebInfo (
    YX_ID int identity(1,1) primary key,
    YX_SiteName nvarchar(100),
    YX_ArticleNum int default 0,
    YX_TemplateID int default 1,
    YX_SkinName nvarchar(50)
);
create table YX_Article_CMSClass (
    YX_ID int identity(1,1) primary key,
    YX_ClassName nvarchar(50),
    YX_KeyWords nvarchar(200),
    YX_Readme ntext,
    YX_ChannelClass int,
    YX_ParentID int default 0,
    YX_RootID int,
    YX_DePath int default 0,
    YX_OrderID int,
    YX_Child int default 0,
    YX_PrevID int default 0,
    YX_NextID int default 0,
    YX_PageType int default 0
);
create table YX_CmsArticle (
    YX_ID int identity(1,1) primary key,
    YX_NewsTitle nvarchar(200),
    YX_NewsClass int,
    YX_ChannelID int,
    YX_Content ntext,
    YX_Addtime datetime,
    YX_ViewNum int default 0,
    YX_NewsSH int default 0,
    YX_PicUrl nvarchar(200),
    YX_ShowPic int default 0,
    YX_Stat1 int default 0,
    YX_Stat2 int default 0,
    YX_Stat3 int default 0,
    default_html int default 0
);
-- Page templates: YX_TemplateID is the template set (YX_WebInfo.YX_TemplateID picks the one in use).
create table YX_Template (
    YX_ID int identity(1,1) primary key,
    YX_TemplateName nvarchar(50),
    YX_ChannelID int,
    YX_TemplateID int,
    YX_Content ntext
);
-- Tags the templates use: YX_LabelType 0 = defined by an admin (GetUserTag), 1 = static snippet (GetStaticTag).
create table YX_Label (
    YX_ID int identity(1,1) primary key,
    YX_LabelName nvarchar(50),
    YX_LabelContent ntext,
    YX_LabelType int default 0
);
insert into YX_Channel (YX_ChannelName, YX_ChannelDir) values (N'新闻中心', N'News');
insert into YX_WebInfo (YX_SiteName, YX_ArticleNum, YX_TemplateID, YX_SkinName) values (N'新闻网', 0, 1, N'Default');
insert into YX_Label (YX_LabelName, YX_LabelContent, YX_LabelType) values (N'{$User_Contact$}', N'联系我们：news@example.com', 0);
insert into YX_Label (YX_LabelName, YX_LabelContent, YX_LabelType) values (N'{$Static_Copyright$}', N'版权所有 新闻网', 1);
insert into YX_Template (YX_TemplateName, YX_ChannelID, YX_TemplateID, YX_Content) values (N'ArticleContent', 1, 1, N'<html>
<head><meta charset="utf-8"><title>{$News_title$} - {$Hope_SiteName$}</title>
<link href="{$Hope_SiteUrl$}Skin/{$Hope_Skin$}/style.css" rel="stylesheet"></head>
<body>
<p><a href="{$Hope_SiteUrl$}">{$Hope_SiteName$}</a> &gt; {$News_newtitle$}</p>
<h1>{$News_title$}</h1>
<p>时间：{$News_Addtime$} 浏览：{$News_ReadNums$} 编号：{$News_ID$}</p>
<div>{$News_Content$}</div>
<p>{$Show_PrvTitle$}</p>
<p>{$Show_NextTitle$}</p>
<p>{$User_Contact$}</p>
<p>{$Static_Copyright$}</p>
</body>
</html>');
