/*
 * Marks an item property with a grade, Common when none is given, which can later be read through
 * reflection.
 */
using System;
/// <summary>
/// 아이템 프로퍼티에 Attribute를 부여하는 클래스
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ItemSpecAttribute : Attribute
{
    /// <summary>
    /// 생성자
    /// </summary>
    public ItemSpecAttribute(GradeType grade = GradeType.Common)
    {
        this.grade = grade;
    }
    public GradeType        grade   { get; private set; }
}
