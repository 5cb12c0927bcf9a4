-- A small sample event for the example program: a wedding with a host and two guests, each with a
-- device token and task notifications on. Fixed ids, so the example can name them.
INSERT INTO events (Id, Event_Name, Wedding_Date, Top_Event_Date)
VALUES (1, 'Maya and Ravi', '2027-09-18', '2027-09-18');

INSERT INTO users (Id, FirstName, LastName) VALUES
    (1000, 'Maya', 'Shah'), (1001, 'Ravi', 'Patel'), (1002, 'Ines', 'Costa');

INSERT INTO user_events (Id, User_Id, Event_Id, Role, Guest_Type, Task_Noti) VALUES
    (500000, 1000, 1, 'host', 0, 1),
    (500001, 1001, 1, 'guest', 1, 1),
    (500002, 1002, 1, 'guest', 2, 1);

INSERT INTO user_tokens (User_Id, User_Token) VALUES
    (1000, 'maya-phone'), (1001, 'ravi-phone'), (1002, 'ines-phone');
