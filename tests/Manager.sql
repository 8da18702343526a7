INSERT INTO Manager (mg_sid, mg_name, mg_unit, mg_id, last_date, mg_level) VALUES
(1, 'Henry Su', 'Sales', 'A001', '2026/01/05 09:00:00', 1),
(2, 'Carol Wu', 'Finance', 'A002', '2026/02/10 10:00:00', 2),
(3, 'Frank Lee', 'Sales', 'A003', '2026/03/15 11:00:00', 3),
(4, 'Alice Chen', 'IT', 'A004', '2026/04/20 12:00:00', 3),
(5, 'Ivy Ou', 'IT', 'A005', '2026/05/25 13:00:00', 1),
(6, 'Bob Lin', 'Finance', 'A006', '2026/06/30 14:00:00', 2),
(7, 'Eve Tsai', 'Sales', 'A007', '2026/07/04 15:00:00', 4),
(8, 'Dan Ho', 'IT', 'A008', '2026/08/08 16:00:00', 1),
(9, 'Grace Kao', 'HR', 'A009', '2026/09/09 17:00:00', 2),
(10, 'Jack Yeh', 'HR', 'A010', '2026/10/10 18:00:00', 5);
