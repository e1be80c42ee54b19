/*
 * Maps a user type to a new widget instance. Admin, guest and third-party types get their widget;
 * AccountUser and any other value return null.
 */
using ObdaZa;
using UnityEngine;

public class UserWidgetFactory
{
	public static UserWidgetBase Create(UserType type)
	{
		UserWidgetBase userwidget = null;
		switch (type)
		{
			case UserType.AdminUser:
				userwidget = new AdminUserWidget();
                break;
            case UserType.GuestUser:
                userwidget = new GuestUserWidget();
                break;
            case UserType.ThirdPartyUser:
                userwidget = new WXUserWidget();
                break;
            case UserType.AccountUser:
                break;
		}

            return userwidget;
		}
}
