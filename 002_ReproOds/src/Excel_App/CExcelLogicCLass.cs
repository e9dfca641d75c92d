namespace Excel_App { }
